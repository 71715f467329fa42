using UnityEngine;

namespace QuateVia.game
{
    /// <summary>The mouse is over the object: each frame, with the button state and the screen position.</summary>
    public class MouseEvent : BaseEvent
    {
        public bool isPressed;
        public Vector2 position;
    }
}
