namespace CALRIFEN.Framwork.utils
{
    /// <summary>
    /// Something listeners can be added to and removed from by message type and phase, and that
    /// notifies them.
    /// </summary>
    public interface ISubject
    {
        void add(string type, Listener listener, uint phase = EventPhase.BUBBLING_PHASE);

        void remove(string type, Listener listener, uint phase = EventPhase.BUBBLING_PHASE);

        void notify(Message message);
    }
}
