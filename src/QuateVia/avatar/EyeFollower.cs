using UnityEngine;

namespace QuateVia.avatar
{
    /// <summary>Turns the avatar's eyes toward the pointer, seen at a distance from the main camera,
    /// or toward the point set in lookAtPosition.</summary>
    public class EyeFollower : MonoBehaviour
    {
        public Transform[] eyes = new Transform[0];
        public float distance = 10f;

        private Vector3? lookAt;

        public Vector3 lookAtPosition { set { lookAt = value; } }

        void LateUpdate()
        {
            Camera camera = Camera.main;
            if (camera == null) return;
            Vector3 target = lookAt ?? camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance));
            foreach (Transform eye in eyes) eye.LookAt(target);
        }
    }
}
