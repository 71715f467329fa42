using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuateVia.game
{
    /// <summary>
    /// Turns the mouse into events on its object. Each frame a ray from the main camera through
    /// the mouse finds the nearest collider; while that is this object or one of its children, the
    /// listeners get a MouseEvent, and a MouseDownEvent or MouseUpEvent on a press or release. A
    /// release over the object pressed on is also a MouseClickedEvent. Each listener gets the events
    /// of exactly its type, with the collider's object as sender. No events while GInput is off.
    /// </summary>
    public class EventDispatcher : MonoBehaviour
    {
        readonly Dictionary<Type, Action<BaseEvent>> listeners = new Dictionary<Type, Action<BaseEvent>>();
        bool pressedHere;

        internal void AddListener<T>(GameEventListener<T> listener) where T : BaseEvent
        {
            listeners.TryGetValue(typeof(T), out Action<BaseEvent> existing);
            listeners[typeof(T)] = existing + (e => listener((T)e));
        }

        internal void RemoveListeners<T>() where T : BaseEvent
        {
            listeners.Remove(typeof(T));
        }

        void Update()
        {
            bool released = Input.GetMouseButtonUp(0);
            bool pressedBefore = pressedHere;
            if (released) pressedHere = false;

            Camera camera = Camera.main;
            RaycastHit hit;
            if (!GInput.inputEnabled || camera == null || !Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) || !hit.transform.IsChildOf(transform))
                return;

            GameObject sender = hit.collider.gameObject;
            Vector2 position = Input.mousePosition;
            Raise(new MouseEvent { sender = sender, position = position, isPressed = Input.GetMouseButton(0) });
            if (Input.GetMouseButtonDown(0))
            {
                pressedHere = true;
                Raise(new MouseDownEvent { sender = sender, position = position, isPressed = true });
            }
            if (released)
            {
                Raise(new MouseUpEvent { sender = sender, position = position });
                if (pressedBefore) Raise(new MouseClickedEvent { sender = sender, position = position });
            }
        }

        void Raise(BaseEvent e)
        {
            if (listeners.TryGetValue(e.GetType(), out Action<BaseEvent> listener)) listener(e);
        }
    }
}
