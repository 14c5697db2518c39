/*
 * Timers are added by name, then started with a time; Update subtracts each frame's elapsed game
 * time from running timers only. A caller polls CheckTimerState and clears the flag with
 * ResetTimerState, and every method apart from AddTimer throws for a name never added.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace RENNONEX.Core
{
    /// <summary>
    /// Named count-down timers advanced by the game time of each frame.
    /// </summary>
    public class TimerManager
    {
        private class TimerState
        {
            public TimeSpan Remaining;
            public bool Running;
        }

        private readonly Dictionary<string, TimerState> timers = new Dictionary<string, TimerState>();

        public void AddTimer(string name, TimeSpan time)
        {
            // Adding a name again replaces its timer with a fresh, stopped one.
            timers[name] = new TimerState { Remaining = time };
        }

        public void StartTimer(string name, TimeSpan time)
        {
            // Restarting an expired timer also makes CheckTimerState false again until the new
            // time runs out.
            timers[name].Remaining = time;
            timers[name].Running = true;
        }

        public void ResetTimerState(string name)
        {
            timers[name].Running = false;
        }

        /// <summary>
        /// True once the started time has run out.
        /// </summary>
        public bool CheckTimerState(string name)
        {
            // Stays true every frame after expiry until the timer is reset or restarted.
            return timers[name].Running && timers[name].Remaining <= TimeSpan.Zero;
        }

        public void Update(GameTime gameTime)
        {
            foreach (TimerState timer in timers.Values)
            {
                if (timer.Running)
                {
                    // Remaining keeps falling below zero while the timer runs.
                    timer.Remaining -= gameTime.ElapsedGameTime;
                }
            }
        }
    }
}
