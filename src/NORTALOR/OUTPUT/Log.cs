using System;

namespace NORTALOR.OUTPUT
{
    /// <summary>
    /// The engine's log: each line goes to standard output.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Standard output needs no setup.
        /// </summary>
        public static void Initialize()
        {
        }

        public static void Write(string in_Line)
        {
            Console.WriteLine(in_Line);
        }
    }
}
