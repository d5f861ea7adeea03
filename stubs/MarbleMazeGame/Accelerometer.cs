// Stand-in for the phone sample's accelerometer (a device these machines don't have): it reads
// no tilt.
using Microsoft.Xna.Framework;

namespace MarbleMazeGame
{
    public struct AccelerometerState
    {
        public Vector3 Acceleration;
    }

    public static class Accelerometer
    {
        public static void Initialize()
        {
        }

        public static AccelerometerState GetState()
        {
            return new AccelerometerState();
        }
    }
}
