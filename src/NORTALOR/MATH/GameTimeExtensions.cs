/*
 * Adds GameTime.GetElapsedSeconds, which returns the frame's elapsed game time in seconds as a
 * float.
 */
using Microsoft.Xna.Framework;

namespace NORTALOR.MATH
{
    public static class GameTimeExtensions
    {
        public static float GetElapsedSeconds(this GameTime gameTime)
        {
            return (float)gameTime.ElapsedGameTime.TotalSeconds;
        }
    }
}
