// Stand-in for Unity physics: layer masks, colliders as boxes (their bounds), and Physics.Raycast
// hitting the colliders' bounds and nothing else; Rigidbody keeps state. Also the engine's curve and
// gradient values (AnimationCurve, Keyframe, Gradient) and ShaderVariantCollection.
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        /// <summary>
        /// Layer names come from this fixed table, whereas Unity reads them from the project's
        /// layer settings, so layers named only in a project give -1 here.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Terrain" };
        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    /// <summary>A box of the transform's scale around its position.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled || !bounds.IntersectRay(ray, out float distance) || distance > maxDistance) return false;
            hitInfo = RaycastHit.At(this, ray, distance);
            return true;
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// Rotation is ignored, so the box stays axis-aligned, whereas Unity's bounds enclose the
        /// rotated box and its raycasts hit that box.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
    }
    /// <summary>
    /// This is treated as a box of the transform's scale, whereas Unity's CharacterController is a
    /// capsule.
    /// </summary>
    public class CharacterController : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 velocity { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider?.transform; } }

        /// <summary>The hit on the box at that distance along the ray; the normal is the face's.</summary>
        internal static RaycastHit At(Collider c, Ray ray, float distance)
        {
            Vector3 p = ray.GetPoint(distance), local = p - c.bounds.center, e = c.bounds.extents;
            int axis = 0;
            float best = -1;
            for (int i = 0; i < 3; i++)
            {
                float r = e[i] > 0 ? Mathf.Abs(local[i]) / e[i] : 1;
                if (r > best) { best = r; axis = i; }
            }
            Vector3 n = Vector3.zero;
            n[axis] = Mathf.Sign(local[axis]);
            return new RaycastHit { point = p, normal = n, distance = distance, collider = c };
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

        /// <summary>The nearest enabled collider of an active object on a layer in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                if (c.Raycast(ray, out RaycastHit hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }

    /// <summary>Keys evaluated piecewise linearly.</summary>
    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)); }
        /// <summary>
        /// Keys are joined by straight lines, whereas Unity interpolates with each key's tangents,
        /// which this Keyframe lacks.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            return keys[keys.Length - 1].value;
        }
    }
    [System.Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color color, float time) { this.color = color; this.time = time; } }
    public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }

    /// <summary>Colour keys blended linearly.</summary>
    [System.Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
        public Color Evaluate(float time)
        {
            Color c = colorKeys[0].color;
            for (int i = 1; i < colorKeys.Length; i++)
                if (time >= colorKeys[i - 1].time) c = Color.Lerp(colorKeys[i - 1].color, colorKeys[i].color, Mathf.InverseLerp(colorKeys[i - 1].time, colorKeys[i].time, time));
            float a = alphaKeys[0].alpha;
            for (int i = 1; i < alphaKeys.Length; i++)
                if (time >= alphaKeys[i - 1].time) a = Mathf.Lerp(alphaKeys[i - 1].alpha, alphaKeys[i].alpha, Mathf.InverseLerp(alphaKeys[i - 1].time, alphaKeys[i].time, time));
            c.a = a;
            return c;
        }
    }

    public class ShaderVariantCollection : Object
    {
        /// <summary>
        /// WarmUp does nothing and isWarmedUp always returns true, whereas Unity compiles the
        /// shader variants and reports whether that is done.
        /// </summary>
        public void WarmUp() { }
        public bool isWarmedUp { get { return true; } }
    }
}
