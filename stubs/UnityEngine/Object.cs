// Stand-in for UnityEngine.Object: names, Instantiate, Destroy and Unity's rule that a destroyed
// object compares equal to null and converts to false.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only HideInHierarchy is declared, whereas Unity's HideFlags also has HideInInspector,
    /// DontSave and other flags.
    /// </summary>
    [Flags]
    public enum HideFlags { HideInHierarchy = 1 }

    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !IsAlive(this); }
        /// <summary>
        /// This gives the short type name, as "Cube (GameObject)", whereas Unity prints the
        /// namespace-qualified name, as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a), bAlive = IsAlive(b);
            if (!aAlive || !bAlive) return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            Host.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (IsAlive(obj)) Host.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        internal virtual void OnDestroyedByHost() { destroyed = true; }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T copy = (T)Cloner.Clone(original, go => go.transform.SetParent(parent, worldPositionStays));
            return copy;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, go => { go.transform.position = position; go.transform.rotation = rotation; });
        }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }
    }

    /// <summary>Copies objects as Instantiate does: the whole hierarchy, with the serialized fields
    /// of each component; references into the copied hierarchy point into the copy.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Action<GameObject> place)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                var map0 = new Dictionary<object, object>();
                Object copy = (Object)CreateLike(original);
                CopyFields(original, copy, map0, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject rootCopy = CopyHierarchy(sourceRoot, null, map);
            rootCopy.name = sourceRoot.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map, true);
            place?.Invoke(rootCopy);
            rootCopy.ActivateTree();
            return (Object)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true);
            go.activeSelfFlag = source.activeSelfFlag;
            go.layer = source.layer;
            go.tag = source.tag;
            go.hideFlags = source.hideFlags;
            map[source] = go;
            Transform t = go.transform;
            if (source.transform is RectTransform sr)
            {
                t = go.MakeRectTransform();
                ((RectTransform)t).CopyRect(sr);
            }
            map[source.transform] = t;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null) t.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)CreateLike(c);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children.ToList())
                CopyHierarchy(child.gameObject, t, map);
            return go;
        }

        internal static object CreateLike(object o)
        {
            try { return Activator.CreateInstance(o.GetType(), true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(o.GetType()); }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(Behaviour) && f.DeclaringType != typeof(MonoBehaviour);
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, bool unityRules)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                if (!IsSerialized(f)) continue;
                f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : value;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), true) && !(value is Delegate))
            {
                object copy = CreateLike(value);
                CopyFields(value, copy, map, true);
                return copy;
            }
            return value;
        }
    }
}
