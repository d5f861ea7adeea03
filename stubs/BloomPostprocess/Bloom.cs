// Stand-in for the bloom post-process sample (a renderer): it keeps the settings the game sets
// and leaves drawing on the back buffer, untouched.
using Microsoft.Xna.Framework;

namespace BloomPostprocess
{
    public class BloomSettings
    {
        public float BaseSaturation = 1;

        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
        };
    }

    public class BloomComponent : DrawableGameComponent
    {
        public BloomSettings Settings = BloomSettings.PresetSettings[0];

        public BloomComponent(Game game) : base(game)
        {
        }

        /// <summary>
        /// The scene is drawn straight to the back buffer.
        /// </summary>
        public void BeginDraw()
        {
        }
    }
}
