// Stand-in for SharpNeatLib's FastRandom, an outside library no registry serves: a small seeded
// generator (xorshift64*) with the members the game calls. Its sequence depends only on the seed.
using System;

namespace SharpNeatLib.Maths
{
    public class FastRandom
    {
        private ulong state;

        public FastRandom(int seed)
        {
            Reinitialise(seed);
        }

        public void Reinitialise(int seed)
        {
            // Mixed so that nearby seeds start far apart; the state must never be zero.
            state = ((ulong)(uint)seed + 0x9E3779B97F4A7C15UL) * 0xBF58476D1CE4E5B9UL;
            if (state == 0)
            {
                state = 0x9E3779B97F4A7C15UL;
            }
        }

        private ulong NextBits()
        {
            state ^= state >> 12;
            state ^= state << 25;
            state ^= state >> 27;
            return state * 0x2545F4914F6CDD1DUL;
        }

        /// <summary>
        /// 0 up to, but not including, int.MaxValue.
        /// </summary>
        public int Next()
        {
            return (int)(NextBits() >> 33) % int.MaxValue;
        }

        /// <summary>
        /// 0 up to, but not including, upperBound.
        /// </summary>
        public int Next(int upperBound)
        {
            if (upperBound < 0)
            {
                throw new ArgumentOutOfRangeException("upperBound");
            }
            return (int)(NextDouble() * upperBound);
        }

        /// <summary>
        /// lowerBound up to, but not including, upperBound; equal bounds give lowerBound.
        /// </summary>
        public int Next(int lowerBound, int upperBound)
        {
            if (lowerBound > upperBound)
            {
                throw new ArgumentOutOfRangeException("upperBound");
            }
            return (int)(lowerBound + (long)(NextDouble() * ((long)upperBound - lowerBound)));
        }

        /// <summary>
        /// 0 up to, but not including, 1.
        /// </summary>
        public double NextDouble()
        {
            return (NextBits() >> 11) * (1.0 / (1UL << 53));
        }
    }
}
