// Replacement for the Fabric audio middleware (third-party, not served by any registry): the event manager, event actions and event listeners; written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    public enum EventAction
    {
        PlaySound,
        StopSound,
        SetSwitch
    }

    // Placed in the scene by the host. Listeners register with it while enabled; an event is
    // applied to the Fabric component beside each enabled listener whose name matches.
    public class EventManager : MonoBehaviour
    {
        private readonly List<EventListener> _listeners = new List<EventListener>();

        public static EventManager Instance { get; private set; }

        void Awake()
        {
            Instance = this;
            // Listeners enabled before the manager woke up register now.
            foreach (EventListener listener in FindObjectsOfType<EventListener>())
            {
                Register(listener);
            }
        }

        void OnDestroy()
        {
            if (ReferenceEquals(Instance, this))
            {
                Instance = null;
            }
            _listeners.Clear();
        }

        internal void Register(EventListener listener)
        {
            if (!_listeners.Contains(listener))
            {
                _listeners.Add(listener);
            }
        }

        internal void Unregister(EventListener listener)
        {
            _listeners.Remove(listener);
        }

        public bool PostEvent(string eventName)
        {
            return PostEvent(eventName, EventAction.PlaySound, null);
        }

        public bool PostEvent(string eventName, EventAction action)
        {
            return PostEvent(eventName, action, null);
        }

        public bool PostEvent(string eventName, EventAction action, object parameter)
        {
            bool taken = false;
            foreach (EventListener listener in _listeners.ToArray())
            {
                if (listener == null || !listener.isActiveAndEnabled || listener._eventName != eventName)
                {
                    continue;
                }
                Component component = listener.GetComponent<Component>();
                if (component != null && component.Apply(action, parameter))
                {
                    taken = true;
                }
            }
            return taken;
        }
    }

    public class EventListener : MonoBehaviour
    {
        public string _eventName;

        internal void Register()
        {
            if (EventManager.Instance != null)
            {
                EventManager.Instance.Register(this);
            }
        }

        void OnEnable()
        {
            Register();
        }

        void OnDisable()
        {
            if (EventManager.Instance != null)
            {
                EventManager.Instance.Unregister(this);
            }
        }

        void OnDestroy()
        {
            OnDisable();
        }
    }
}
