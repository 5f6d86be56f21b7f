/*
 * Counts fixed-length intervals on top of Heartbeat. It listens to its own heartbeat and, on each
 * one, works out how many whole delays have passed since start. It then sends one "timer" message
 * for each interval not yet reported, so slow frames are caught up. With a repeatCount of zero it
 * runs until stopped. Otherwise it stops after repeatCount ticks and sends "timerComplete".
 */
namespace CALRIFEN.Framwork.utils
{
    using System;
    using UnityEngine;

    public class Timer : Heartbeat
    {
        private float delay;
        private uint repeatCount;
        private uint currentCount;

        public Timer(float delay, uint repeatCount = 0)
            : base()
        {
            this.delay = delay;
            this.currentCount = 0;
            this.repeatCount = repeatCount;
            // Self-subscription; the timer only advances after start, when Heartbeat begins
            // forwarding global heartbeats.
            this.add("heartbeat", new Listener(this.onUpdate));
        }

        ~Timer()
        {
            this.remove("heartbeat", new Listener(this.onUpdate));
        }

        private void onUpdate(Message message)
        {
            var elapsed = (Time.realtimeSinceStartup - this.time);
            // For example, delay 0.5 and elapsed 1.7 give floor(3.4) = 3; if currentCount is 1,
            // two timer messages go out this frame.
            uint ticks = Convert.ToUInt32(Math.Floor((double) (elapsed / this.delay)));
            if (this.repeatCount == 0)
            {
                while (this.currentCount < ticks)
                {
                    base.notify(new Message("timer", null));
                    this.currentCount += 1;
                }
            }
            else
            {
                while ((this.currentCount < ticks) && (this.currentCount < this.repeatCount))
                {
                    base.notify(new Message("timer", null));
                    this.currentCount += 1;
                }
                // Because stop comes first, timerComplete is sent once, and no further heartbeats
                // arrive until start is called again.
                if (this.currentCount >= this.repeatCount)
                {
                    this.stop();
                    base.notify(new Message("timerComplete", null));
                }
            }
        }
        /// <summary>
        /// Zeroes the count and stops; the next start sets a new base time, so counting begins
        /// again from one delay.
        /// </summary>
        public void reset()
        {
            this.currentCount = 0;
            this.stop();
        }
    }
}
