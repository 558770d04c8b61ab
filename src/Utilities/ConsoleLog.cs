/*
 * Thin console logging. Info, Trace and Print all write a line to standard output with no level
 * prefix, and Error writes to standard error.
 */
using System;

namespace Utilities
{
    /// <summary>コンソールとの入出力</summary>
    public static class ConsoleLog
    {
        public static void Info(string message)
            => Console.WriteLine(message);

        /// <summary>デバッグ表示</summary>
        public static void Trace(string message)
            => Console.WriteLine(message);

        /// <summary>緊急表示（例外発生時など）</summary>
        public static void Print(string message)
            => Console.WriteLine(message);

        public static void PrintIf(bool condition, string message)
        {
            if (condition)
            {
                Print(message);
            }
        }

        public static void Error(string message)
            => Console.Error.WriteLine(message);

        /// <summary>
        /// Only the message is written; the stack trace and inner exceptions are dropped.
        /// </summary>
        public static void Error(Exception exception) => Error(exception.Message);
    }
}
