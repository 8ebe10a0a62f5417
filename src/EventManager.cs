/*
 * Provides a static event bus keyed by EventType. Each type holds one multicast Action<object>,
 * and Broadcast hands a single untyped payload to every subscriber.
 */
using System.Collections.Generic;
using System;
/// <summary>
/// 事件监听
/// </summary>
public class EventManager
{
    private static Dictionary<EventType, Action<object>> m_EventDict = new Dictionary<EventType, Action<object>>();

    public static void AddListener(EventType eventType, Action<object> callback)
    {
        if (!m_EventDict.ContainsKey(eventType))
            m_EventDict.Add(eventType, null);
        // Adding to a null delegate yields the callback itself. Adding the same method twice makes
        // it run twice per broadcast.
        m_EventDict[eventType] += callback;
    }

    public static void RemoveListener(EventType eventType, Action<object> callback)
    {
        if (!m_EventDict.ContainsKey(eventType)) return;
        if (m_EventDict[eventType] == null) return;
        m_EventDict[eventType] -= callback;
    }

    public static void Broadcast(EventType eventType, object data = null)
    {
        if (!m_EventDict.ContainsKey(eventType)) return;
        Action<object> action = m_EventDict[eventType];
        // A type with no entry, or whose subscribers were all removed, does nothing; subscribers
        // run in the order they were added.
        action?.Invoke(data);
    }
}
