/*
 * Static, application-wide message hub that wraps one Subject. add and remove always use the
 * bubbling phase, so notify reaches them only with bubbling-phase messages.
 */
namespace CALRIFEN.Framwork.utils
{
    public class Notifier
    {
        public static void add(string type, Listener listener)
        {
            notifier.add(type, listener, EventPhase.BUBBLING_PHASE);
        }

        public static void remove(string type, Listener listener)
        {
            notifier.remove(type, listener, EventPhase.BUBBLING_PHASE);
        }

        public static void notify(Message message)
        {
            notifier.notify(message);
        }

        private static Subject notifier = new Subject(null);
    }
}
