/*
 * Adds each call's delta to a running total and reports a trigger once it reaches maxTime. The
 * constructor's Mode decides how much time is reported and how much carries into the next call.
 */
using System;

namespace Utils
{
    public class AccumulatedTimer
    {
        public enum Mode
        {
            strict_only_maxtime,
            strict_maxtime_and_multiple,
            wait_for_maxtime,
        }
        private float currentTime;
        private float maxTime;
        private Mode mode;
        public AccumulatedTimer(float maxTime, Mode mode = Mode.wait_for_maxtime)
        {
            this.maxTime = maxTime;
            this.mode = mode;
        }

        /// <param name="time">Accumulated time since last trigger. Will be zero if false is returned.</param>
        public bool AddAndCheck(float dt, out float time)
        {
            currentTime += dt;
            if (currentTime >= maxTime)
            {
                switch (mode)
                {
                    case Mode.wait_for_maxtime:
                        // Reports everything accumulated, overshoot included, and carries nothing
                        // over.
                        time = currentTime;
                        currentTime = 0.0f;
                        break;
                    case Mode.strict_maxtime_and_multiple:
                        // With maxTime 1 and 2.5 accumulated, this reports 2 and keeps 0.5, so
                        // whole periods are used up in one trigger.
                        time = MathF.Floor(currentTime / maxTime) * maxTime;
                        currentTime = currentTime % maxTime;
                        break;
                    case Mode.strict_only_maxtime:
                        // Uses up a single period: with 2.5 accumulated it reports 1 and keeps
                        // 1.5, so the next call triggers again.
                        time = maxTime;
                        currentTime -= maxTime;
                        break;
                    default:
                        throw new Exception(string.Format("Unsupported Mode:{0}", mode));
                }
                return true;
            }

            time = 0.0f;
            return false;
        }

    }
}
