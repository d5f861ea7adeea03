using System;

namespace NORTALOR.OUTPUT
{
    /// <summary>
    /// The engine's log: each line goes to standard output.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Standard output needs no setup; this marks where the log starts.
        /// </summary>
        public static void Initialize()
        {
            Write("--- " + DateTime.Now.ToString("u") + " ---");
        }

        public static void Write(string in_Line)
        {
            Console.WriteLine(in_Line);
        }
    }
}
