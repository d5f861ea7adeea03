using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace NORTALOR.OUTPUT
{
    //Delegate for the loading task
    public delegate void LoadTask(StreamReader in_Reader);
}
