/*
 * Pairs a listener with the phase it was registered for; Subject matches both fields when adding,
 * removing and dispatching.
 */
namespace CALRIFEN.Framwork.utils
{
    public class Observer
    {
        public uint phase;
        public Listener listener;
        public Observer(Listener listener, uint phase)
        {
            this.phase = phase;
            this.listener = listener;
        }
    }
}
