// Stand-in for the bloom post-process sample (a renderer): it keeps the settings the game sets
// and leaves drawing on the back buffer, untouched.
using Microsoft.Xna.Framework;

namespace BloomPostprocess
{
    public class BloomSettings
    {
        public float BaseSaturation;

        public BloomSettings(float baseSaturation)
        {
            BaseSaturation = baseSaturation;
        }

        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings(1),
            new BloomSettings(1),
            new BloomSettings(0.5f),
            new BloomSettings(1),
            new BloomSettings(1),
            new BloomSettings(1),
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
