/*
 * Counts game time up to a set length and reports when that length is reached; the TimerType
 * decides what happens next: wrap around and keep counting, hold at the end, or stop. Update
 * advances by the frame's elapsed game time. JustFinishedCycle is cleared at the start of every
 * Update, so it stays true only until the next call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace RaceGame.Game
    {
    public class Timer
        {
        private float time;                             //the time the current cycle is at
        private float length;                           //the length of the current cycle
        private TimerType type;                         //determines the action of the timer
        private bool isActive;                          //true when the timer is ticking
        private bool justFinishedCycle;                 //true only on the gameTick the cycle is completed
        public Timer(float length)
            {
            this.length = length;
            this.isActive = true;
            this.type = TimerType.RUNANDSTOP;
            }

        public Timer(float length ,TimerType type)
            {
            this.length = length;
            this.isActive = true;
            this.type = type;
            }
        /// <summary>
        /// This overload does not set type, so it keeps the default value of TimerType.
        /// </summary>
        public Timer(float length, bool isActive)
            {
            this.length = length;
            this.isActive = isActive;
            }
        public Timer(float length, bool isActive, TimerType type)
            {
            this.length = length;
            this.isActive = isActive;
            this.type = type;
            }
        public float Time
            {
            get { return time; }
            set { this.time = value; }
            }
        public float Length
            {
            get { return length; }
            set { this.length = value; }
            }
        public TimerType Type
            {
            get { return type; }
            set { this.type = value; }
            }
        public bool IsActive
            {
            get { return isActive; }
            set { this.isActive = value; }
            }
        public bool JustFinishedCycle
            {
            get { return justFinishedCycle; }
            set { this.justFinishedCycle = value; }
            }

        /// <summary>
        /// Reaching the end is detected one call after time first meets or passes length, because
        /// the step that crosses it does not also check it. Time can overshoot length by up to one
        /// frame's elapsed seconds.
        /// </summary>
        public void Update(GameTime gameTime)
            {
            justFinishedCycle = false;
            if (isActive)
                {
                if (time < length)
                    {
                    time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                else if (type == TimerType.CYCLE)
                    {
                    time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // Keeps the overshoot so the next cycle starts from the remainder, e.g. length
                    // 2, time 2.01, elapsed 0.016 gives 2.026 % 2 = 0.026. A length of 0 makes
                    // this NaN.
                    time = time % length;
                    justFinishedCycle = true;
                    }
                else if (type == TimerType.RUNANDCONTINUE)
                    {
                    // Time stays at or past length, so this branch runs and the flag is true on
                    // every later update while the timer is active.
                    justFinishedCycle = true;
                    }
                else if (type == TimerType.RUNANDSTOP)
                    {
                    // Time is not reset, so setting IsActive back to true stops the timer again on
                    // the next update unless Time is first set below Length.
                    isActive = false;
                    justFinishedCycle = true;
                    }
                }
            }

        }
    }
