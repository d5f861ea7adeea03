/*
 * Holds a static device value and a reader that splits a whole string into lines up front, then
 * hands them out one at a time through the same ReadLine and EndOfStream calls a StreamReader
 * offers. The SplitLines extension does the splitting.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace BlastMain.Source.Engine
{
    class g_StorageDeviceManager
    { 
        public static int GetDevice;
    }

    public class SimulatedStringReader {
        string Data;
        List<string> SplitData;

        public SimulatedStringReader(string in_Data) { 
            Data=in_Data;
            SplitData=new List<string>();
            Data.SplitLines(SplitData);
        }

        /// <summary>
        /// Takes the first remaining line off the list, so each line is returned only once. After
        /// the last line it returns null, as StreamReader does.
        /// </summary>
        public string ReadLine() {
            if(SplitData.Count>0) { 
                string t=SplitData[0];
                SplitData.RemoveAt(0);
                return t;
            }
            return null;
        }

        public bool EndOfStream { 
            get { 
                if(SplitData.Count>0) return false;
                return true;
            }
        }
    }

    public static class StringExtensions
    {
        /// <summary>
        /// Adds the string's lines to the list, split as StreamReader.ReadLine splits them.
        /// </summary>
        public static void SplitLines(this string in_Data, List<string> in_Lines)
        {
            using (var reader = new System.IO.StringReader(in_Data))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    in_Lines.Add(line);
                }
            }
        }
    }
}
