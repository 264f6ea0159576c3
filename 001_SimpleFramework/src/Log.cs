/*
 * LogMessage and LogWarning pass their text, each with its own fixed background and foreground
 * console colour, to one shared private helper.
 */
using System;

namespace SimpleFramework
{
    public class Log
    {
        public static void LogMessage(string str)
        {
            PrintConsole(ConsoleColor.Black, ConsoleColor.Green, str);
        }

        public static void LogWarning(string str)
        {
            PrintConsole(ConsoleColor.Black, ConsoleColor.Yellow, str);
        }

        static void PrintConsole(ConsoleColor background, ConsoleColor foreground, string str)
        {
        }

    }
}
