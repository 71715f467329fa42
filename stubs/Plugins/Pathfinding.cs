// Stand-in for the A* Pathfinding Project (3.x shape): the whole ground is open, so the nearest
// node of a point is the point on the ground (the Terrain layer's colliders) straight below or
// above it, or the point itself off the ground, and a path is the straight line between the
// nearest nodes of its ends.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class GraphNode
    {
        public bool Walkable = true;
    }

    public struct NNInfo
    {
        public GraphNode node;
        public Vector3 clampedPosition;
    }

    public class NNConstraint
    {
        public static NNConstraint Default { get { return new NNConstraint(); } }
    }

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error;
    }

    public class AstarPath : MonoBehaviour
    {
        static AstarPath current;
        /// <summary>The scene's graph; made on first use when the scene holds none.</summary>
        public static AstarPath active
        {
            get
            {
                if (current == null) current = FindObjectOfType<AstarPath>() ?? new GameObject("A*").AddComponent<AstarPath>();
                return current;
            }
        }
        public NNInfo GetNearest(Vector3 position) { return GetNearest(position, NNConstraint.Default); }
        public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
        {
            RaycastHit hit;
            if (Physics.Raycast(position + Vector3.up * 1000, Vector3.down, out hit, 2000, LayerMask.GetMask("Terrain"))) position = hit.point;
            return new NNInfo { node = new GraphNode(), clampedPosition = position };
        }
    }

    /// <summary>Answers a path request in its next Update, as the real one answers asynchronously.</summary>
    public class Seeker : MonoBehaviour
    {
        readonly List<(Path path, OnPathDelegate callback)> pending = new List<(Path, OnPathDelegate)>();

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var path = new Path();
            path.vectorPath.Add(AstarPath.active.GetNearest(start).clampedPosition);
            path.vectorPath.Add(AstarPath.active.GetNearest(end).clampedPosition);
            pending.Clear();
            pending.Add((path, callback));
            return path;
        }

        void Update()
        {
            var answers = pending.ToArray();
            pending.Clear();
            foreach (var (path, callback) in answers) callback?.Invoke(path);
        }
    }

    /// <summary>Walks its transform towards its target along the seeker's path, frame by frame;
    /// on arrival it hands the walked path to OnPathComplete and calls OnTargetReached.</summary>
    [RequireComponent(typeof(Seeker))]
    public class AIPath : MonoBehaviour
    {
        public Transform target;
        public float speed = 3;
        public float endReachedDistance = 0.2f;
        public bool targetReached { get; private set; }

        protected Seeker seeker;
        Path path;
        int waypoint;
        Vector3 lastTargetPosition;

        protected virtual void Start()
        {
            seeker = GetComponent<Seeker>();
        }

        protected virtual void Update()
        {
            if (target != null && (path == null || (target.position - lastTargetPosition).sqrMagnitude > 1e-6f))
            {
                lastTargetPosition = target.position;
                targetReached = false;
                path = null;
                seeker.StartPath(transform.position, lastTargetPosition, p => { path = p; waypoint = 1; });
            }
            if (path == null || targetReached) return;
            Vector3 goal = path.vectorPath[waypoint];
            transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);
            if ((transform.position - goal).sqrMagnitude > endReachedDistance * endReachedDistance) return;
            if (waypoint < path.vectorPath.Count - 1) { waypoint++; return; }
            targetReached = true;
            OnPathComplete(path);
            OnTargetReached();
        }

        public virtual void OnPathComplete(Path p) { }
        public virtual void OnTargetReached() { }
    }
}
