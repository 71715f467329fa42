/*
 * Keeps this transform on the seeker's target position, updating only while the seeker is moving.
 */
using UnityEngine;

namespace QuateVia.map
{
    public class TargetTrans : MonoBehaviour
    {
        public SeekerMove seekerMove;

        void Update()
        {
            if (seekerMove.moving)
            {
                transform.position = seekerMove.targetPosition;
            }
        }
    }
}
