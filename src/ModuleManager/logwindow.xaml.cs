/*
 * Shows log lines in a text box: the constructor fills it with the given entries, one per line,
 * and AddLogEntry appends further lines and scrolls to the newest.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace ModuleManager
{
    public partial class LogWindow : Window
    {
        public LogWindow(List<string> logText)
        {
            InitializeComponent();
            foreach (string entry in logText)
            {
                LogBox.Text += entry + Environment.NewLine;
            }
        }

        public void AddLogEntry(string logEntry)
        {
            LogBox.Text += logEntry + Environment.NewLine;
            LogBox.ScrollToEnd();  // Optional: to automatically scroll down to the latest log entry
        }
    }
}
