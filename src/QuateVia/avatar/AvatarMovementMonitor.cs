using UnityEngine;

namespace QuateVia.avatar
{
    /// <summary>
    /// Watches the avatar's movement: while it stands still and faceTargetWhenIdling is set, it
    /// turns the avatar about the vertical axis towards the facing target.
    /// </summary>
    public class AvatarMovementMonitor : MonoBehaviour
    {
        const float TurnSpeed = 360f;

        public Transform facingTarget;

        public bool faceTargetWhenIdling { get; set; }

        Vector3 lastPosition;

        void Update()
        {
            bool idling = transform.position == lastPosition;
            lastPosition = transform.position;
            if (!idling || !faceTargetWhenIdling || facingTarget == null) return;

            Vector3 direction = facingTarget.position - transform.position;
            direction.y = 0;
            if (direction.sqrMagnitude > 0)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), TurnSpeed * Time.deltaTime);
        }
    }
}
