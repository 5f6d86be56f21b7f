namespace CALRIFEN.Framwork.utils
{
    /// <summary>
    /// A process-wide subject. Every registration here uses phase 3, matching the default phase of
    /// Message.
    /// </summary>
    public class Notifier
    {
        public static void add(string type, Listener listener)
        {
            notifier.add(type, listener, 3);
        }

        public static void remove(string type, Listener listener)
        {
            notifier.remove(type, listener, 3);
        }

        public static void notify(Message message)
        {
            notifier.notify(message);
        }

        private static Subject notifier = new Subject(null);
    }
}
