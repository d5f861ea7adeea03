/*
 * Declares the two edge alignments, vertical and horizontal.
 */
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Collisions
{
    public enum EdgeAlignment
    {
        Vertical,
        Horizontal
    };
}
