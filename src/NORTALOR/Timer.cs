using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using NORTALOR.MATH;

namespace NORTALOR
{
    /// <summary>
    /// Runs actions once, after a number of seconds of game time. NortaLorManager.Update advances
    /// it every frame.
    /// </summary>
    public class Timer
    {
        private static readonly List<Timer> Waiting = new List<Timer>();

        private float SecondsLeft;
        private readonly Action ToRun;

        private Timer(float in_Seconds, Action in_Action)
        {
            SecondsLeft = in_Seconds;
            ToRun = in_Action;
        }

        public static void CreateTimer(float in_Seconds, Action in_Action)
        {
            Waiting.Add(new Timer(in_Seconds, in_Action));
        }

        public static void Update(GameTime in_GameTime)
        {
            if (Waiting.Count == 0) return;

            foreach (Timer timer in Waiting)
            {
                timer.SecondsLeft -= in_GameTime.GetElapsedSeconds();
            }
            // Due timers are taken off before they run, so an action may create new timers.
            List<Timer> due = Waiting.FindAll(timer => timer.SecondsLeft <= 0);
            Waiting.RemoveAll(timer => timer.SecondsLeft <= 0);
            foreach (Timer timer in due)
            {
                timer.ToRun();
            }
        }
    }
}
