using UnityEngine;

namespace QuateVia.map {
    public class BillboardPlane : MonoBehaviour
    {
        public Camera facingCamera;

        private void OnEnable()
        {
            // Defaults to the main camera when none is assigned.
            if (facingCamera == null)
                facingCamera = Camera.main;
        }

        /// <summary>
        /// Runs in LateUpdate so it uses camera and object positions after this frame's movement.
        /// </summary>
        private void LateUpdate()
        {
            if (facingCamera != null)
            {
                Vector3 v = this.transform.position - facingCamera.transform.position;
                v.y = 0;
                // Forward points from the camera towards the plane, level with the ground.
                this.transform.forward = v;
            }
        }
    }
}
