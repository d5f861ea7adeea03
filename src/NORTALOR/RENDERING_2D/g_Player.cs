/*
 * Keeps a static reference to the most recently constructed instance and the player index that
 * controls it.
 */
using Microsoft.Xna.Framework;

namespace NORTALOR.RENDERING_2D
{
    public class g_Player
    {
        public static g_Player GET;

        public PlayerIndex ControllingPlayer;

        public g_Player()
        {
            // Each new instance overwrites GET, so earlier instances are no longer reachable
            // through it.
            g_Player.GET = this;
        }        
    }
}
