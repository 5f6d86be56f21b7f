// Stand-in for the EventManager / CustomEvent package: listeners by event type and GameObject;
// dispatchEvent sends the event to the named method of each listener's object, as SendMessage does.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomEvent
{
    public CustomEvent(string eventType = "")
    {
        type = eventType;
        arguments = new Hashtable();
    }

    public string type { get; set; }

    public Hashtable arguments { get; set; }
}

/// <summary>
/// There from the first call: a behaviour on an object named "EventMgr", kept across scene loads.
/// </summary>
public class EventManager : MonoBehaviour
{
    static EventManager instanceValue;

    readonly Dictionary<string, List<KeyValuePair<GameObject, string>>> listeners = new Dictionary<string, List<KeyValuePair<GameObject, string>>>();

    public static EventManager instance
    {
        get
        {
            if (instanceValue == null)
            {
                new GameObject("EventMgr").AddComponent<EventManager>();
            }
            return instanceValue;
        }
    }

    void Awake()
    {
        if (instanceValue == null)
        {
            instanceValue = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public bool addEventListener(string eventType, GameObject listener, string function)
    {
        if (!listeners.ContainsKey(eventType))
        {
            listeners[eventType] = new List<KeyValuePair<GameObject, string>>();
        }
        listeners[eventType].Add(new KeyValuePair<GameObject, string>(listener, function));
        return true;
    }

    public bool removeEventListener(string eventType, GameObject listener)
    {
        return listeners.ContainsKey(eventType) && listeners[eventType].RemoveAll(l => l.Key == listener) > 0;
    }

    public bool dispatchEvent(CustomEvent evt)
    {
        List<KeyValuePair<GameObject, string>> list;
        if (!listeners.TryGetValue(evt.type, out list))
        {
            return false;
        }
        list.RemoveAll(l => l.Key == null);
        foreach (KeyValuePair<GameObject, string> l in list.ToArray())
        {
            if (l.Key != null)
            {
                l.Key.SendMessage(l.Value, evt);
            }
        }
        return true;
    }
}
