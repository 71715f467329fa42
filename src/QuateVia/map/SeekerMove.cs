/*
 * Moves a rigidbody along a pathfinding path. Move stores the target and callback and asks the
 * Seeker for a path, OnPathCalculated installs it, and Update steps toward each waypoint in turn
 * across the horizontal plane, snapping height to the ground. When the index reaches the path
 * length, FinishPath either requests a new path, if the body is still outside nextWaypointDistance
 * of the target, or invokes the callback. The moving flag is true from a successful path until
 * FinishPath.
 */
using System;
using System.Linq;
using Pathfinding;
using UnityEngine;

namespace QuateVia.map
{
    public class SeekerMove : MonoBehaviour
    {
        public bool moving { get; private set; }

        public Seeker seeker;
        public LayerMask hitLayer;

        public float speed = 2;

        public Rigidbody body;

        /// <summary>
        /// A waypoint counts as reached within this distance; e.g. 3 means a squared distance under
        /// 9. FinishPath also uses it as the arrival radius around the target.
        /// </summary>
        public float nextWaypointDistance = 3;

        public Vector3 targetPosition;

        private Animator animator;
        private int speedHash;

        public float rotationSpeed = 720;
        public Path path;

        private int currentWaypoint = 0;

        public DefaultDelegate moveFinishedListener;

        void Start()
        {
            animator = GetComponentInChildren<Animator>();
            speedHash = Animator.StringToHash("Speed");
        }

        void Update()
        {
            if (path == null)
            {
                //We have no path to move after yet
                return;
            }

            // FinishPath leaves the index one past the end, so Update idles here until a new path
            // resets it.
            if (currentWaypoint > path.vectorPath.Count)
            {
                return;
            }

            if (currentWaypoint == path.vectorPath.Count)
            {
                FinishPath();
                return;
            }

            // Direction to the next waypoint

            // Calculate vector from current position to the target
            Vector3 toTarget = path.vectorPath[currentWaypoint] - transform.position;
            // Standing on the waypoint reaches it.
            if (toTarget.sqrMagnitude <= 0f)
            {
                currentWaypoint++;
                return;
            }

            Vector3 dir = toTarget;
            dir.y = 0;

            Vector3 diff = transform.position - path.vectorPath[currentWaypoint];
            // Height differences count at a fifth, so a 1 unit drop adds only 0.04 to the squared
            // distance and slopes barely delay reaching a waypoint.
            diff.y *= 0.2f;
            var sqrDist = diff.sqrMagnitude;
            float len = dir.magnitude;
            dir /= len;

            float speedMod = 1;
            // On the last waypoint within 1 unit, speed scales with the distance and never drops
            // below 0.1; e.g. a squared distance of 0.25 gives speedMod 0.5, halving both the step
            // and the animator Speed.
            if (currentWaypoint == path.vectorPath.Count - 1)
            {
                if (sqrDist < 1)
                {
                    speedMod = Mathf.Max(0.1f, Mathf.Sqrt(sqrDist));
                    dir *= speedMod;
                }
            }

            // We are not at the target
            if (len > 0)
            {
                toTarget.y = 0;

                // We move as a speed unit per second, we have already multiplied our speed with Time.deltaTime
                Vector3 nextPosition = body.position + dir * speed * Time.deltaTime;

                RaycastHit hit;
                // Casts 2 units down from 1 unit above the next position against hitLayer, placing
                // the body just above the ground; with no hit, the computed height is kept.
                if (Physics.Raycast(nextPosition + Vector3.up, Vector3.down, out hit, 2, hitLayer))
                {
                    nextPosition.y = hit.point.y + 0.001f;
                }
                body.position = nextPosition;

                // Rotate towards the direction we are moving
                Quaternion targetRotation = Quaternion.LookRotation(dir, Vector3.up);
                // Turns at most rotationSpeed degrees per second toward the heading.
                body.rotation = Quaternion.RotateTowards(body.rotation, targetRotation, rotationSpeed * Time.deltaTime);
            }
            animator.SetFloat(speedHash, speedMod);

            // Check if we are close enough to the next waypoint
            // If we are, proceed to follow the next waypoint
            if (sqrDist < nextWaypointDistance * nextWaypointDistance)
            {
                // Move to next waypoint
                currentWaypoint++;
                return;
            }
        }

        internal void Move(Vector3 targetPosition, DefaultDelegate listener = null)
        {
            this.moveFinishedListener = listener;
            this.targetPosition = targetPosition;
            // The callback is replaced at once, but the current path keeps being followed until
            // OnPathCalculated swaps in the new one.
            seeker.StartPath(transform.position, targetPosition, OnPathCalculated);
        }

        private void FinishPath()
        {
            // Moving the index past the end stops Update from calling FinishPath again.
            currentWaypoint++;
            body.velocity = Vector3.zero; // Remove all movement

            Vector3 diff = transform.position - targetPosition;
            diff.y = 0;
            // Compared horizontally; e.g. 4 units away with the default 3 requests a new path, and
            // the callback waits for the next finish.
            if (diff.sqrMagnitude > nextWaypointDistance * nextWaypointDistance)
            {
                Debug.Log(string.Format("Recalculating path, current pos {0}, target {1}", transform.position, targetPosition));
                seeker.StartPath(transform.position, targetPosition, OnPathCalculated);
            }
            else
            {
                if (moveFinishedListener != null)
                    moveFinishedListener();
            }
            animator.SetFloat(speedHash, 0);
            moving = false;
        }

        private void OnPathCalculated(Path p)
        {
            // A failed path keeps the previous path and index, so any ongoing motion continues.
            if (!p.error)
            {
                moving = true;
                path = p;
                currentWaypoint = 0;
            }
            else
            {
                Debug.Log("Could not calculate path");
            }
        }
    }
}
