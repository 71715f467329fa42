using UnityEngine;

namespace QuateVia.game
{
    /// <summary>An event raised on a game object; sender is the object it happened to.</summary>
    public class BaseEvent
    {
        public GameObject sender;
    }
}
