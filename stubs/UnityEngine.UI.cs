// Stand-in for Unity's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems). No layout or rendering is done; the host routes pointer events itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_calls.Add(call);

        public void Invoke()
        {
            foreach (var call in m_calls.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [NonSerialized] public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class LayoutElement : MonoBehaviour
    {
        public bool ignoreLayout;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;

        protected virtual void Start() { }
        /// <summary>
        /// SetLayoutDirty does nothing here; in Unity it marks the layout for rebuilding.
        /// </summary>
        public virtual void SetLayoutDirty() { }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        /// <summary>
        /// Use does nothing here; in Unity it marks the event as used.
        /// </summary>
        public void Use() { }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, PointerEventData eventData);

        public static EventFunction<IDragHandler> dragHandler => (h, e) => h.OnDrag(e);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, e) => h.OnPointerDown(e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, e) => h.OnPointerUp(e);
    }

    public class Physics2DRaycaster : MonoBehaviour { }
}
