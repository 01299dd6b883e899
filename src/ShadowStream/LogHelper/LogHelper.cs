/*
 * Keeps an in-memory list of log lines, each stamped with the local time of day and a fixed-width
 * level tag; Log, Warn and Error format an entry and pass it to AddEntry, which stores it and
 * raises EntryAdded.
 */
using System;
using System.Collections.Generic;

namespace ShadowStream.LogHelper
{
    public class LogHelper
    {
        List<string> logEntries;
        public LogHelper()
        {
            logEntries = new List<string>();
        }

        public void Log(string entry)
        {
            string logEntry = $"[{DateTime.Now:HH:mm:ss}] [INFO ] {entry}";
            AddEntry(logEntry);
        }

        public void Warn(string entry)
        {
            string logEntry = $"[{DateTime.Now:HH:mm:ss}] [WARN ] {entry}";
            AddEntry(logEntry);
        }

        public void Error(string entry)
        {
            string logEntry = $"[{DateTime.Now:HH:mm:ss}] [ERROR] {entry}";
            AddEntry(logEntry);
        }

        /// <summary>
        /// Raised with each new entry, so an open log window can show it.
        /// </summary>
        public event Action<string> EntryAdded;

        private void AddEntry(string entry)
        {
                logEntries.Add(entry);
                EntryAdded?.Invoke(entry);
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so later entries appear in it and any change
        /// a caller makes alters the log.
        /// </summary>
        public List<string> GetEntries()
        {
            return logEntries;
        }
    }

}
