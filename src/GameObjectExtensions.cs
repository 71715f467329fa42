using System.Collections.Generic;
using System.Linq;
using QuateVia.game;
using UnityEngine;

/// <summary>
/// Game object helpers: event listeners (through the object's EventDispatcher) and the cameras
/// that render the object.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>The object's T, added first if it has none.</summary>
    public static T AddOrGetComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    /// <summary>Adds a listener for events of type T on the object; the object gets an
    /// EventDispatcher if it has none.</summary>
    public static void AddEventListener<T>(this GameObject go, GameEventListener<T> listener) where T : BaseEvent
    {
        EventDispatcher dispatcher = go.GetComponent<EventDispatcher>();
        if (dispatcher == null) dispatcher = go.AddComponent<EventDispatcher>();
        dispatcher.AddListener(listener);
    }

    /// <summary>Removes every listener for events of type T on the object.</summary>
    public static void RemoveEventListeners<T>(this GameObject go) where T : BaseEvent
    {
        EventDispatcher dispatcher = go.GetComponent<EventDispatcher>();
        if (dispatcher != null) dispatcher.RemoveListeners<T>();
    }

    /// <summary>The enabled cameras whose culling mask includes the object's layer.</summary>
    public static List<Camera> RenderingCameras(this GameObject go)
    {
        return Object.FindObjectsOfType<Camera>().Where(c => c.enabled && (c.cullingMask & (1 << go.layer)) != 0).ToList();
    }

    /// <summary>Turns the object's colliders on or off, so clicks reach it or pass it by.</summary>
    public static void SetClickable(this GameObject go, bool clickable)
    {
        foreach (Collider collider in go.GetComponents<Collider>()) collider.enabled = clickable;
    }
}
