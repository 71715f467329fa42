using UnityEngine;

namespace QuateVia.avatar
{
    /// <summary>
    /// Turns the avatar's eyes towards the point set in lookAtPosition.
    /// </summary>
    public class EyeFollower : MonoBehaviour
    {
        public Transform[] eyes = new Transform[0];

        public Vector3 lookAtPosition { get; set; }

        void LateUpdate()
        {
            foreach (Transform eye in eyes) eye.LookAt(lookAtPosition);
        }
    }
}
