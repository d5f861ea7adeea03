/*
 * Measures average milliseconds per frame for named code sections. Each Profiler adds itself to a
 * static list, and Start and Stop around a section add its time and count one frame.
 * ProfilerComponent, stored as the static Instance by its constructor, sums game time and, after
 * at least five seconds, asks every Profiler to Print. Print writes the average for five known
 * names into Instance's fields and resets the totals.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;

namespace NORTALOR.PROFILING
{
    public class Profiler
    {
        double elapsedTime = 0;
        public float FramesOfData = 0;

        public static List<Profiler> AllProfilers = new List<Profiler>();
        readonly string name;
        public Stopwatch stopwatch;

        public Profiler(string name)
        {
            this.name = name;
            AllProfilers.Add(this);
        }

        public void Start()
        {
            // A new stopwatch is made on each call, so Start must run before every Stop. Stop only
            // reads the elapsed time.
            stopwatch = Stopwatch.StartNew();
        }

        public void Stop()
        {
            elapsedTime += stopwatch.Elapsed.TotalSeconds;
            FramesOfData++;
        }
        #region MS PER FRAME
        public void Print(double totalTime)
        {
            switch (name)
            {
                case "Whole Game":
                    // Example: 0.5 seconds over 300 frames gives 1000 × 0.5 / 300 ≈ 1.67 ms. With
                    // no frames since the last report this is 0/0, which gives NaN.
                    ProfilerComponent.Instance.TotalFrameMS = (float)((1000 * elapsedTime) / FramesOfData);
                    break;
                case "Draw World Objects":
                    ProfilerComponent.Instance.TotalObjectDrawMS = (float)((1000 * elapsedTime) / FramesOfData);
                    break;
                case "Update Game Physics":
                    ProfilerComponent.Instance.TotalPhysicsMS = (float)((1000 * elapsedTime) / FramesOfData);
                    break;
                case "Draw Particles":
                    ProfilerComponent.Instance.TotalParticleDrawMS = (float)((1000 * elapsedTime) / FramesOfData);
                    break;
                case "Update Particles":
                    ProfilerComponent.Instance.TotalParticleUpdateMS = (float)((1000 * elapsedTime) / FramesOfData);
                    break;
            }
            // Totals reset for every profiler, including names that the switch does not match.
            elapsedTime = 0;
            FramesOfData = 0;
        }
        #endregion
    }

    public class ProfilerComponent : GameComponent
    {
        double totalTime = 0;
        public static ProfilerComponent Instance;

        #region MS PER FRAME
        public float TotalFrameMS = 0;
        public float TotalPhysicsMS = 0;
        public float TotalObjectDrawMS = 0;
        public float TotalParticleDrawMS = 0;
        public float TotalParticleUpdateMS = 0;
        #endregion

        public ProfilerComponent(Game game) : base(game)
        {
            Instance = this;
        }

        public override void Update(GameTime gameTime)
        {
            totalTime += gameTime.ElapsedGameTime.TotalSeconds;
            if (totalTime >= 5)
            {
                foreach (Profiler profile in Profiler.AllProfilers)
                {
                    profile.Print(totalTime);
                }
                totalTime = 0;
            }
        }
    }
}
