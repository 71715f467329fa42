// Stand-in for UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI: events and their
// listeners, the pointer and drag interfaces, and the UI components as state (Button.onClick and
// interactable, Image.sprite, sliders, scroll positions, layout values); a grid layout places
// its children in its cells.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() { listeners.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToList()) a(arg0); }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in listeners.ToList()) a(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public bool dragging { get; set; }
    }

    /// <summary>Stand-in for UIBehaviour: Unity's messages as protected virtual methods.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// Always false in this stub, unlike Unity, which checks whether the pointer is over a UI
        /// object.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        protected override void OnEnable() { current = this; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable { get; set; } = true;
        public virtual bool IsInteractable() { return interactable && isActiveAndEnabled; }
        public virtual void OnPointerDown(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>A left click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float current;
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, 0, 1);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        float current;
        public float value { get { return current; } set { float v = Mathf.Clamp01(value); if (v != current) { current = v; onValueChanged.Invoke(v); } } }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 position = new Vector2(0, 1);
        public RectTransform content { get; set; }
        public Vector2 normalizedPosition { get { return position; } set { if (value != position) { position = value; onValueChanged.Invoke(value); } } }
        public float horizontalNormalizedPosition { get { return position.x; } set { normalizedPosition = new Vector2(value, position.y); } }
        public float verticalNormalizedPosition { get { return position.y; } set { normalizedPosition = new Vector2(position.x, value); } }
        /// <summary>
        /// An empty body in this stub; in Unity it sets the scroll velocity to zero.
        /// </summary>
        public void StopMovement() { }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        /// <summary>The layout pass: the active children take the cells row by row from the upper left.</summary>
        internal void Layout()
        {
            var children = new List<RectTransform>();
            foreach (Transform child in transform) if (child.gameObject.activeSelf && child is RectTransform r) children.Add(r);
            Rect area = ((RectTransform)transform).rect;
            int columns = constraint == Constraint.FixedColumnCount ? constraintCount
                : constraint == Constraint.FixedRowCount ? Mathf.CeilToInt(children.Count / (float)constraintCount)
                : Mathf.FloorToInt((area.width - padding.left - padding.right + spacing.x) / (cellSize.x + spacing.x));
            columns = Math.Max(1, columns);
            for (int i = 0; i < children.Count; i++)
            {
                RectTransform child = children[i];
                child.anchorMin = child.anchorMax = new Vector2(0, 1);
                child.sizeDelta = cellSize;
                child.localPosition = new Vector3(area.xMin + padding.left + i % columns * (cellSize.x + spacing.x) + cellSize.x * child.pivot.x,
                    area.yMax - padding.top - i / columns * (cellSize.y + spacing.y) - cellSize.y * (1 - child.pivot.y), child.localPosition.z);
            }
        }
    }
    /// <summary>
    /// Lays out nothing in this stub, unlike Unity, which places its children in a row.
    /// </summary>
    public class HorizontalLayoutGroup : LayoutGroup { }
    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1;
    }
    public class ContentSizeFitter : UIBehaviour { }
    public class GraphicRaycaster : UIBehaviour { }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Only a GridLayoutGroup on the root itself is laid out here; Unity rebuilds the layout of
        /// the whole subtree, including content size fitters.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { layoutRoot.GetComponent<GridLayoutGroup>()?.Layout(); }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>For an overlay canvas (no camera) the screen point is taken in the rect's plane.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and true is always returned. Unity casts a ray through the
            // camera onto the rect's plane and returns false when the ray misses it.
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
    }
}
