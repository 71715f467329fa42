using System.Collections.Generic;
using System.Linq;
using QuateVia.game;
using UnityEngine;

/// <summary>
/// Game object helpers: event listeners (through the object's EventDispatcher), the cameras
/// that render the object, components, layers and instances made ready before they wake.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>Adds a listener for events of type T on the object; the object gets an
    /// EventDispatcher if it has none.</summary>
    public static void AddEventListener<T>(this GameObject go, GameEventListener<T> listener) where T : BaseEvent
    {
        go.AddOrGetComponent<EventDispatcher>().AddListener(listener);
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

    /// <summary>The first T on the object or under it, inactive ones included, or null.</summary>
    public static T GetComponentInChildrenRecursive<T>(this GameObject go)
    {
        return go.GetComponentInChildren<T>(true);
    }

    public static T AddOrGetComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    /// <summary>Puts the object and everything under it on the layer.</summary>
    public static void ChangeLayerRecursively(this GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform) child.gameObject.ChangeLayerRecursively(layer);
    }

    /// <summary>An instance of the prefab that setup gets before the instance wakes up.</summary>
    public static GameObject InstantiateCustom(this GameObject prefab, System.Action<GameObject> setup)
    {
        bool active = prefab.activeSelf;
        prefab.SetActive(false);
        GameObject instance = Object.Instantiate(prefab);
        prefab.SetActive(active);
        setup(instance);
        instance.SetActive(active);
        return instance;
    }

    /// <summary>Turns the object's colliders on or off, so clicks reach it or pass it by.</summary>
    public static void SetClickable(this GameObject go, bool clickable)
    {
        foreach (Collider collider in go.GetComponents<Collider>()) collider.enabled = clickable;
    }

    /// <summary>Stops the object's pulse: its HoverPulse goes off and gives back the object's scale.</summary>
    public static void StopPulseAnimation(this GameObject go)
    {
        foreach (HoverPulse pulse in go.GetComponents<HoverPulse>()) pulse.enabled = false;
    }
}
