/*
 * Keeps listeners per message type in two parallel lists, where types[i] owns observers[i]. add
 * creates a type entry when it first sees the type and ignores an exact listener-and-phase
 * duplicate. notify calls only observers whose phase equals the message's phase, and sets the
 * message target while doing so. remove deletes the whole type entry once its last observer is
 * gone.
 */
namespace CALRIFEN.Framwork.utils
{
    using System.Collections.Generic;

    public class Subject : ISubject
    {
        /// <summary>
        /// When set, dispatched messages name this object as their target instead of the Subject
        /// itself, so a class can use a Subject for another object.
        /// </summary>
        private ISubject target;
        private List<string> types;
        private List<List<Observer>> observers;
        public Subject(ISubject target = null)
        {
            this.target = target;
            this.types = new List<string>();
            this.observers = new List<List<Observer>>();
        }

        public void add(string type, Listener listener, uint phase=EventPhase.BUBBLING_PHASE)
        {
            var index = this.types.IndexOf(type);
            if (index == -1)
            {
                index = this.types.Count;
                this.types.Add(type);
                this.observers.Add(new List<Observer>());
            }
            // The same listener can still appear once per phase, for example once for capturing
            // and once for bubbling.
            if (this.indexOf(this.observers[index], listener, phase) == -1)
            {
                this.observers[index].Add(new Observer(listener, phase));
            }
        }

        private int indexOf(List<Observer> observers, Listener listener, uint phase)
        {
            for (var i = 0; i < observers.Count; i++)
            {
                // Delegate == compares target and method, so a newly built Listener for the same
                // method matches the stored one.
                if (observers[i].listener == listener && observers[i].phase == phase)
                {
                    return i;
                }
            }
            return -1;
        }

        public void notify(Message message)
        {
            var index = this.types.IndexOf(message.getType());
            if (index > -1)
            {
                message.target = (this.target == null) ? this : this.target;
                // Iterates over a copy, so listeners that add or remove observers during dispatch
                // do not shift this loop; such changes apply from the next notify.
                var list = this.observers[index].GetRange(0, this.observers[index].Count);
                for (var i = 0; i < list.Count; i++)
                {
                    if (list[i].phase == message.getPhase())
                    {
                        list[i].listener(message);
                    }
                }
                // The target is cleared after dispatch, so it can be read only from inside a
                // listener.
                message.target = null;
            }
        }

        public void remove(string type, Listener listener, uint phase = EventPhase.BUBBLING_PHASE)
        {
            var index = this.types.IndexOf(type);
            if (index != -1)
            {
                var observerIndex = this.indexOf(this.observers[index], listener, phase);
                if (observerIndex > -1)
                {
                    this.observers[index].RemoveAt(observerIndex);
                    // Dropping emptied types keeps types and observers the same length and stops
                    // notify from finding a type that has no listeners.
                    if (this.observers[index].Count == 0)
                    {
                        this.types.RemoveAt(index);
                        this.observers.RemoveAt(index);
                    }
                }
            }
        }
    }
}
