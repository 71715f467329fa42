/*
 * Turns objects into click targets for an avatar: while the mouse is held over one, that object
 * becomes the avatar's navigation target through a single highlight marker shared by every target.
 * ApplyTarget reparents the marker under the hovered object and points avatar.target at it, then a
 * raycast places the marker on the surface under the pointer in that object's local space. Mouse
 * down shows the marker and mouse up hides it, which spawns the marker's fade-out effect.
 */
using QuateVia.game;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;

namespace QuateVia.avatar
{
    /// <summary>
    /// Used to assign avatar click target behavior to individual game objects.
    /// 
    /// Objects are identified as nav target candidates 
    /// based on having a collider and a ClickableAvatarTarget component.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public class ClickableAvatarTarget : MonoBehaviour
    {
        static ClickHighlighter highlightObject = null; // Lazy-instantiated
        /// <summary>
        /// Holds the current target per avatar, so repeated hover events over the same object skip
        /// reparenting.
        /// </summary>
        static Dictionary<AvatarAIPath, ClickableAvatarTarget> activeTargets = new Dictionary<AvatarAIPath, ClickableAvatarTarget>();

        private Camera renderingCamera;
        public AvatarAIPath avatar;

        public ClickHighlighter highlightPrefab;

        #region unity events

        void Start()
        {
            // The first camera that renders this object is used for raycasts; with none the main
            // camera is.
            List<Camera> renderingCameras = gameObject.RenderingCameras();
            renderingCamera = renderingCameras.Count > 0 ? renderingCameras[0] : null;
            gameObject.AddEventListener<MouseEvent>(HandleMouseOver);
            gameObject.AddEventListener<MouseDownEvent>(HandleMouseDown);
            gameObject.AddEventListener<MouseUpEvent>(HandleMouseUp);
            // Only the first target to start creates the shared marker; later targets reuse it,
            // and their own highlightPrefab is not instantiated.
            if (highlightObject == null)
            {
                highlightObject = Object.Instantiate(highlightPrefab);
                // A new instance has no parent yet, so hiding it here spawns no effect.
                highlightObject.Highlighting = false;
            }
        }

        #endregion

        public static void ApplyTarget(ClickableAvatarTarget target)
        {
            AvatarAIPath avatar = target.avatar;
            if (activeTargets.ContainsKey(avatar) && activeTargets[avatar] == target)
            {
                // we are already the active target, ignore this
                return;
            }

            activeTargets[avatar] = target;
            highlightObject.Reparent(target.transform);
            avatar.target = highlightObject.transform;
        }

        private void ApplyInputPositionToHighlight(Vector2 screenPosition)
        {
            var upNormal = Vector3.up;
            var offset = Vector3.zero;

            var ray = (renderingCamera != null ? renderingCamera : Camera.main).ScreenPointToRay(new Vector3(screenPosition.x, screenPosition.y, 0));
            RaycastHit hit;
            // The mask drops the avatar's own layer so the ray passes through the avatar; with the
            // avatar on layer 8, every layer but 8 is tested. With no hit the marker sits at the
            // target's origin facing down.
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, ~(1 << this.avatar.gameObject.layer)))
            {
                upNormal = hit.normal;
                offset = transform.InverseTransformPoint(hit.point);
            }

            highlightObject.transform.forward = -upNormal;
            highlightObject.transform.localPosition = offset;
        }

        #region event listeners

        void HandleMouseOver(MouseEvent e)
        {
            if (avatar != null && e.isPressed)
            {
                // Reparent before positioning: the offset is local to this object, so it is only
                // valid once the marker is its child.
                ApplyTarget(this);
                ApplyInputPositionToHighlight(e.position);
            }
        }

        void HandleMouseDown(MouseDownEvent e)
        {
            if (avatar != null)
            {
                highlightObject.Highlighting = true;
            }
        }

        void HandleMouseUp(MouseUpEvent e)
        {
            if (avatar != null)
            {
                highlightObject.Highlighting = false;
            }
        }

        #endregion
    }
}
