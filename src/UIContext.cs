using UnityEngine;

/// <summary>
/// Attaches a value (a server id, an item index ...) to a UI object, for its click handler to read.
/// </summary>
public static class UIContext
{
    public static void Attach(GameObject go, object data)
    {
        ContextData holder = go.GetComponent<ContextData>();
        if (holder == null)
        {
            holder = go.AddComponent<ContextData>();
        }
        holder.m_Data = data;
    }

    public static void Detach(GameObject go)
    {
        ContextData holder = go.GetComponent<ContextData>();
        if (holder != null)
        {
            Object.Destroy(holder);
        }
    }

    public static T Get<T>(GameObject go)
    {
        ContextData holder = go.GetComponent<ContextData>();
        return holder != null && holder.m_Data is T ? (T)holder.m_Data : default(T);
    }

    public class ContextData : MonoBehaviour
    {
        public object m_Data;
    }
}
