/*
 * Carries an event through Subject and Boot. It holds a type string, optional data, a phase that
 * starts as bubbling, a stopped flag, and a target that Subject sets only while it dispatches.
 */
namespace CALRIFEN.Framwork.utils
{
    public class Message
    {
        private string type;
        private object data;
        private uint phase;
        private bool stopped;
        /// <summary>
        /// Internal so that Subject can assign it during notify and clear it afterwards.
        /// </summary>
        internal object target;

        public Message(string type, object data = null)
        {
            this.type = type;
            this.data = data;
            this.target = null;
            this.stopped = false;
            // Bubbling is also the default phase in Subject.add, so a plain message reaches
            // listeners added without a phase.
            this.phase = EventPhase.BUBBLING_PHASE;
        }

        ~Message()
        {
            this.data = null;
            this.target = null;
        }

        public object getData()
        {
            return this.data;
        }
        public uint getPhase()
        {
            return this.phase;
        }
        public bool getStopped()
        {
            return this.stopped;
        }
        public object getTarget()
        {
            return this.target;
        }
        public string getType()
        {
            return this.type;
        }

        public void setData(object data)
        {
            this.data = data;
        }
        public void setPhase(uint phase)
        {
            this.phase = phase;
        }

        /// <summary>
        /// Subject.notify does not read this flag; Boot checks it between dispatch steps to end
        /// propagation.
        /// </summary>
        public void stopPropagation()
        {
            this.stopped = true;
        }
    }
}
