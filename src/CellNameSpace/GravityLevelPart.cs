/*
 * Holds the settings for one gravity source in a level: its size and position, and how many cells
 * of about what size to place around it, within the given distances.
 */
using Microsoft.Xna.Framework;

namespace CellNameSpace
{
    public class GravityLevelPart
    {
        public float GravitySize = 50.0f;
        public int AmountToSpawn = 10;
        public float AverageSize = 10.0f;
        public float MinDist = 250.0f;
        public float MaxDist = 150.0f;
        public Vector2 GravityPos = new Vector2(0, 0);

        /// <summary>
        /// Copies each argument into its field as given, with no checks.
        /// </summary>
        public GravityLevelPart(float in_GravitySize, int in_AmountToSpawn, float in_AverageSize, float in_MinDist, float in_MaxDist, Vector2 in_GravityPos)
        {
            GravitySize = in_GravitySize;
            AmountToSpawn = in_AmountToSpawn;
            AverageSize = in_AverageSize;
            MinDist = in_MinDist;
            MaxDist = in_MaxDist;
            GravityPos = in_GravityPos;
        }
    };
}
