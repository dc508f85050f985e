// Stand-in for the Unity engine (UnityEngine): host helpers that play a player's taps, pointer events and typing through the event system.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        // What EventSystem.IsPointerOverGameObject reports.
        public static bool PointerOverGameObject { get; set; }

        private static Vector2 ScreenPosition(GameObject target)
        {
            Transform t = target.transform;
            Vector3 p = t.position;
            if (!(t is RectTransform))
            {
                Camera cam = Camera.main;
                if (cam != null)
                {
                    p = cam.WorldToScreenPoint(p);
                }
            }
            else
            {
                Canvas canvas = target.GetComponentInParent<Canvas>();
                Camera cam = Camera.main;
                if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay && cam != null)
                {
                    p = cam.WorldToScreenPoint(p);
                }
            }
            return new Vector2(p.x, p.y);
        }

        private static PointerEventData PointerData(GameObject target)
        {
            Vector2 position = ScreenPosition(target);
            return new PointerEventData(EventSystem.current)
            {
                pointerId = -1,
                button = PointerEventData.InputButton.Left,
                position = position,
                pressPosition = position,
                rawPointerPress = target,
                pointerEnter = target,
                eligibleForClick = true,
                clickCount = 1,
                clickTime = Time.unscaledTime
            };
        }

        private static bool Send<T>(GameObject target, PointerEventData data, ExecuteEvents.EventFunction<T> functor) where T : class, IEventSystemHandler
        {
            GameObject handler = ExecuteEvents.GetEventHandler<T>(target);
            return handler != null && ExecuteEvents.Execute(handler, data, functor);
        }

        /// <summary>A player's tap on the target: pointer down, up and click to the handlers found up its hierarchy.
        /// True when a click handler ran.</summary>
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            // A real tap goes through Unity's input module, which raycasts from the pointer to
            // pick the object. Here no raycast is made: events go straight to the target's own
            // handlers up its hierarchy, so an object covering the target does not block the
            // click.
            PointerEventData data = PointerData(target);
            data.pointerPress = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            Send(target, data, ExecuteEvents.pointerDownHandler);
            Send(target, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            return clickHandler != null && ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
        }

        public static void PointerDown(GameObject target)
        {
            if (target != null)
            {
                Send(target, PointerData(target), ExecuteEvents.pointerDownHandler);
            }
        }

        public static void PointerUp(GameObject target)
        {
            if (target != null)
            {
                Send(target, PointerData(target), ExecuteEvents.pointerUpHandler);
            }
        }

        public static void PointerEnter(GameObject target)
        {
            if (target != null)
            {
                Send(target, PointerData(target), ExecuteEvents.pointerEnterHandler);
            }
        }

        public static void PointerExit(GameObject target)
        {
            if (target != null)
            {
                Send(target, PointerData(target), ExecuteEvents.pointerExitHandler);
            }
        }

        /// <summary>Typing the text into the field, then leaving it: sets the text and raises onEndEdit.</summary>
        public static void Type(InputField field, string text)
        {
            field.text = text;
            field.m_AllowInput = false;
            field.onEndEdit.Invoke(field.text);
        }
    }
}
