/*
 * Turns the global Notifier's "heartbeat" broadcasts into heartbeat messages from this Subject, so
 * objects can listen to one instance instead of the global hub. start registers with Notifier and
 * records the real start time. stop unregisters. times reports the real seconds elapsed since the
 * last start.
 */
namespace CALRIFEN.Framwork.utils
{
    using UnityEngine;

    public class Heartbeat : Subject
    {
        protected float time;
        private bool running;

        public Heartbeat() : base(null)
        {
            this.running = false;
        }

        ~Heartbeat()
        {
            this.stop();
        }

        private void onUpdate(Message message)
        {
            base.notify(new Message("heartbeat", null));
        }

        public void start()
        {
            // The running flag keeps repeated start calls from resetting time or registering
            // twice.
            if (!this.running)
            {
                this.running = true;
                this.time = Time.realtimeSinceStartup;
                Notifier.add("heartbeat", new Listener(this.onUpdate));
            }
        }

        public void stop()
        {
            if (this.running)
            {
                this.running = false;
                // A fresh delegate still matches the one added in start, because delegate equality
                // compares target and method.
                Notifier.remove("heartbeat", new Listener(this.onUpdate));
            }
        }

        public float times
        {
            get
            {
                // Measured with realtimeSinceStartup, so Time.timeScale does not affect it.
                return  (Time.realtimeSinceStartup - this.time);
            }
        }
    }
}
