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
            // Due timers are taken off first, so an action may create new timers.
            List<Timer> due = null;
            for (int i = Waiting.Count - 1; i >= 0; i--)
            {
                Waiting[i].SecondsLeft -= in_GameTime.GetElapsedSeconds();
                if (Waiting[i].SecondsLeft <= 0)
                {
                    if (due == null) due = new List<Timer>();
                    due.Insert(0, Waiting[i]);
                    Waiting.RemoveAt(i);
                }
            }
            if (due == null) return;
            foreach (Timer timer in due)
            {
                timer.ToRun();
            }
        }
    }
}
