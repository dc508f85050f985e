// Stand-in for the Unity engine (UnityEngine.EventSystems): handler interfaces, event data, EventSystem and ExecuteEvents.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }

    public interface IUpdateSelectedHandler : IEventSystemHandler
    {
        void OnUpdateSelected(BaseEventData eventData);
    }

    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }

    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used
        {
            get { return m_Used; }
        }

        public virtual void Use()
        {
            m_Used = true;
        }
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;
        private GameObject m_Selected;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : m_Selected; }
            set
            {
                if (m_EventSystem != null)
                {
                    m_EventSystem.SetSelectedGameObject(value);
                }
                else
                {
                    m_Selected = value;
                }
            }
        }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
            moveDir = MoveDirection.None;
        }

        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            useDragThreshold = true;
            dragging = false;
            button = InputButton.Left;
        }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool useDragThreshold { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private GameObject m_Selected;
        private bool m_SelectionGuard;

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
            // Unity logs an error when asked to make an unregistered EventSystem current. This
            // stub silently does nothing when the value is not in the list, and also when the
            // value is null.
            set
            {
                int index = s_Systems.IndexOf(value);
                if (index >= 0)
                {
                    s_Systems.RemoveAt(index);
                    s_Systems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_Selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_Selected)
                {
                    return;
                }
                BaseEventData data = new BaseEventData(this);
                ExecuteEvents.Execute<IDeselectHandler>(m_Selected, data, (h, d) => h.OnDeselect(d));
                m_Selected = selected;
                ExecuteEvents.Execute(m_Selected, data, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        /// <summary>
        /// Both overloads return the same global flag from Engine. The pointerId overload ignores
        /// its argument. Unity instead asks the current input module about the given pointer.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return Engine.PointerOverGameObject;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return Engine.PointerOverGameObject;
        }

        protected virtual void OnEnable()
        {
            s_Systems.Add(this);
        }

        protected virtual void OnDisable()
        {
            s_Systems.Remove(this);
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        private static T Validate<T>(BaseEventData data) where T : class
        {
            T result = data as T;
            if (result == null)
            {
                throw new ArgumentException("Invalid type: " + (data == null ? "null" : data.GetType().Name) + " passed to event expecting " + typeof(T).Name);
            }
            return result;
        }

        /// <summary>
        /// Unity's ExecuteEvents also exposes functors for initialize-potential-drag, drop, scroll,
        /// deselect, cancel, move and update-selected. This stub provides only these ten, so
        /// SetSelectedGameObject builds its deselect call inline.
        /// </summary>
        private static readonly EventFunction<IPointerClickHandler> s_PointerClick = (h, d) => h.OnPointerClick(Validate<PointerEventData>(d));
        private static readonly EventFunction<IPointerDownHandler> s_PointerDown = (h, d) => h.OnPointerDown(Validate<PointerEventData>(d));
        private static readonly EventFunction<IPointerUpHandler> s_PointerUp = (h, d) => h.OnPointerUp(Validate<PointerEventData>(d));
        private static readonly EventFunction<IPointerEnterHandler> s_PointerEnter = (h, d) => h.OnPointerEnter(Validate<PointerEventData>(d));
        private static readonly EventFunction<IPointerExitHandler> s_PointerExit = (h, d) => h.OnPointerExit(Validate<PointerEventData>(d));
        private static readonly EventFunction<IBeginDragHandler> s_BeginDrag = (h, d) => h.OnBeginDrag(Validate<PointerEventData>(d));
        private static readonly EventFunction<IDragHandler> s_Drag = (h, d) => h.OnDrag(Validate<PointerEventData>(d));
        private static readonly EventFunction<IEndDragHandler> s_EndDrag = (h, d) => h.OnEndDrag(Validate<PointerEventData>(d));
        private static readonly EventFunction<ISubmitHandler> s_Submit = (h, d) => h.OnSubmit(d);
        private static readonly EventFunction<ISelectHandler> s_Select = (h, d) => h.OnSelect(d);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_PointerClick; } }
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return s_PointerDown; } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return s_PointerUp; } }
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return s_PointerEnter; } }
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return s_PointerExit; } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return s_BeginDrag; } }
        public static EventFunction<IDragHandler> dragHandler { get { return s_Drag; } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return s_EndDrag; } }
        public static EventFunction<ISubmitHandler> submitHandler { get { return s_Submit; } }
        public static EventFunction<ISelectHandler> selectHandler { get { return s_Select; } }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> result = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return result;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                T handler = c as T;
                if (handler == null || c == null)
                {
                    continue;
                }
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled)
                {
                    continue;
                }
                result.Add(handler);
            }
            return result;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    // Unity reports a handler's exception with Debug.LogException. This stub logs
                    // only the exception's text through Debug.LogError, then carries on with the
                    // remaining handlers.
                    Debug.LogError(e.ToString());
                }
            }
            return handlers.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
        {
            if (root == null)
            {
                return null;
            }
            Transform t = root.transform;
            while (t != null)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
                t = t.parent;
            }
            return null;
        }
    }
}
