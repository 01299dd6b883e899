/*
 * Replaces only the first occurrence of a character, returning the input unchanged when that
 * character is absent.
 */
using System;

namespace ModuleManager.Modules
{
    public class StringConversions
    {

        public string ReplaceFirst(string input, char from, char to)
        {
            int index = input.IndexOf(from);
            if (index < 0) { return input; }
            return input[..index] + to + input[(index + 1)..];
        }
    }
}
