using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/**
 * Detects when there is a swipe, but does not actually register the swipe through input systems.
 * This means it detects a swipe, but does not disrupt clicking at the same time.
 */
[System.Serializable]
public class SwipeEvent : UnityEvent<SwipeDirection, Vector2> { }

/// <summary>
/// Reacts to drags through the event system, so a swipe is only reported while the pointer drags
/// over this object's raycast target.
/// </summary>
public class SwipeEventTrigger : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{ //https://forum.unity.com/threads/swipe-in-all-directions-touch-and-mouse.462884/

    /// <summary>
    /// A drag older than this many seconds since it began stops counting as a swipe.
    /// </summary>
    private const float SWIPE_TIME = 0.33f;

    public SwipeEvent onSwipe = new SwipeEvent();
    [Tooltip("Swipe threshold distance in screen percentage.")]
    public float swipeThreshold = 0.1f;

    private Vector2 startPos;
    private float startTime;
    private bool swiping;

    public void OnBeginDrag(PointerEventData eventData)
    {
        swiping = true;
        startPos = eventData.position;
        startTime = Time.time;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!swiping)
        {
            return;
        }

        // timeout
        if (Time.time - startTime < SWIPE_TIME )
        {
            Vector2 delta = (eventData.position - startPos);

            // Threshold scales with the longer screen side, e.g. 0.1 on a 1920x1080 screen needs
            // more than 192 pixels.
            float threshold = swipeThreshold * Mathf.Max(Screen.width, Screen.height);

            // Squared lengths are compared to avoid a square root each frame.
            if (delta.sqrMagnitude > threshold * threshold)
            {
                HandleSwipe(delta);
            }

        } else {
            // Once timed out, the rest of this drag is ignored until a new drag begins.
            swiping = false;
        }

    }
    public void OnEndDrag(PointerEventData eventData)
    {
        swiping = false;
    }

    private void HandleSwipe(Vector2 dir)
    {
        // Stays DIAGONAL when neither component is below 0.333, e.g. a 45 degree swipe.
        SwipeDirection swipeDirection = SwipeDirection.DIAGONAL;

        dir.Normalize();

        // A small x component means the swipe is mostly vertical, a small y component mostly
        // horizontal.
        bool mostlyVertical = Mathf.Abs(dir.x) < 0.333f;
        bool mostlyHorizontal = Mathf.Abs(dir.y) < 0.333f;

        if (mostlyHorizontal)
        {
            if (dir.x < 0.0f)
            {
                swipeDirection = SwipeDirection.LEFT;
            } else if (dir.x > 0.0f)
            {
                swipeDirection = SwipeDirection.RIGHT;
            }
        } else if (mostlyVertical)
        {
            if (dir.y < 0.0f)
            {
                swipeDirection = SwipeDirection.DOWN;
            } else if (dir.y > 0.0)
            {
                swipeDirection = SwipeDirection.UP;
            }
        }

        onSwipe?.Invoke(swipeDirection, dir);
        // Clearing the flag makes each drag report at most one swipe.
        swiping = false;
    }
}
