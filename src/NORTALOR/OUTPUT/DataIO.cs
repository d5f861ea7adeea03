using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace NORTALOR.OUTPUT
{
    //Delegate for the loading task
    public delegate void LoadTask(StreamReader in_Reader);

    //Delegate for the saving task
    public delegate void SaveTask(StreamWriter in_Writer);

    /// <summary>
    /// Saves hold one value a line, written and read the same whatever the culture.
    /// </summary>
    public static class DataIO
    {
        public static void Write<T>(this T in_Value, StreamWriter in_Writer)
        {
            in_Writer.WriteLine(Convert.ToString(in_Value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads the next line as a T; the value it is called on only names the type.
        /// </summary>
        public static T Read<T>(this T in_Value, StreamReader in_Reader)
        {
            return (T)Convert.ChangeType(in_Reader.ReadLine(), typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
