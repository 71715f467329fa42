/*
 * Turns a screen click into movement: a ray finds the clicked point and the seeker walks to the
 * nearest graph position. If the clicked object is not on the Terrain layer and holds an enabled
 * ClickDetect, its OnClick runs when the walk ends.
 */
using Pathfinding;
using UnityEngine;

namespace QuateVia.map
{
    public class MapClickHandler : MonoBehaviour
    {
        public LayerMask hitLayer;
        public SeekerMove seekerMove;

        int terrainLayer;

        void Start()
        {
            terrainLayer = LayerMask.NameToLayer("Terrain");
        }

        public void HandleClick(Vector2 screenPos)
        {
            Ray ray = Camera.main.ScreenPointToRay(screenPos);
            RaycastHit hit;
            // Only hitLayer colliders within 100 units count; a miss does nothing.
            if (Physics.Raycast(ray, out hit, 100, hitLayer))
            {

                // This node only colours the debug line: green when walkable, red otherwise.
                GraphNode seekCenter = AstarPath.active.GetNearest(hit.point).node; // center of area
                Debug.DrawLine(hit.point, hit.point + Vector3.up * 2, seekCenter.Walkable ? Color.green : Color.red);
                var hitGameObject = hit.collider.gameObject;
                DefaultDelegate moveEndCallback = null;
                if (hitGameObject.layer != terrainLayer)
                {
                    var clickable = hitGameObject.GetComponentInChildrenRecursive<ClickDetect>();
                    if (clickable != null && clickable.enabled)
                    {
                        Debug.Log("<color=cyan>Clicked a clickable</color>");
                        moveEndCallback = clickable.OnClick.Invoke;
                    }
                }

                var nearest = AstarPath.active.GetNearest(hit.point, NNConstraint.Default).clampedPosition;
                seekerMove.Move(nearest, moveEndCallback);

            }
        }
    }
}
