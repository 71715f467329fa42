/*
 * Serializable UnityEvent carrying a Vector2, so Inspector-assigned listeners can receive a
 * position.
 */
using UnityEngine;
using UnityEngine.Events;

namespace QuateVia.map
{
    [System.Serializable]
    public class ClickEvent : UnityEvent<Vector2> { }
}
