/*
 * Declares the picture formats, JPEG and PNG, as an enumeration in the NORTALOR namespace.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace NORTALOR
{
    public enum PictureFormat { JPEG, PNG };
}
