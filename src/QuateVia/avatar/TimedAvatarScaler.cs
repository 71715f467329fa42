using UnityEngine;

namespace QuateVia.avatar
{
    /// <summary>
    /// Scales the avatar it is added to by a factor for a while, then gives it back its own size.
    /// </summary>
    public class TimedAvatarScaler : MonoBehaviour
    {
        public float scale = 2f;
        public float seconds = 10f;

        Vector3 ownScale;
        bool scaled;

        void Start()
        {
            ownScale = transform.localScale;
            transform.localScale = ownScale * scale;
            scaled = true;
            Destroy(this, seconds);
        }

        void OnDestroy()
        {
            if (scaled) transform.localScale = ownScale;
        }
    }
}
