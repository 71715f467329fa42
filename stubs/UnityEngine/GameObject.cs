// Stand-in for UnityEngine.GameObject: components, activation with Unity's life cycle, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroy;
        internal bool isAsset;
        internal string sceneName;
        Transform transformComponent;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool detached)
        {
            this.name = name;
            isAsset = Host.BuildingAsset;
            transformComponent = new Transform();
            Attach(transformComponent);
            Host.Register(this);
        }

        internal RectTransform MakeRectTransform()
        {
            if (transformComponent is RectTransform r) return r;
            var rect = new RectTransform();
            rect.CopyFrom(transformComponent);
            components[components.IndexOf(transformComponent)] = rect;
            rect.gameObject = this;
            transformComponent = rect;
            return rect;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (!components.Contains(c)) components.Add(c);
        }

        public Transform transform { get { return transformComponent; } }
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) { return tag == t; }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get { return activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public Scene scene { get { return new Scene(transform.root.gameObject.sceneName); } }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (!was && now) ActivateTree();
            else if (was && !now) DeactivateTree();
        }

        internal void ActivateTree()
        {
            if (!activeInHierarchy || isAsset) return;
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour mb) mb.OnActivated();
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeSelf) child.gameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeSelf) child.gameObject.DeactivateTree();
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour mb) mb.OnDeactivated();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return MakeRectTransform();
            // Asking for a Transform gives the existing one here; Unity refuses to add a second
            // Transform, logs an error and returns null.
            if (type == typeof(Transform)) return transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (required != null && GetComponent(required) == null) AddComponent(required);
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c is UnityEngine.EventSystems.UIBehaviour || c is Canvas) MakeRectTransform();
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy && !isAsset) mb.OnActivated();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => Object.IsAlive(c) && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => Object.IsAlive(c) && c is T).Cast<T>().ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject go in child.gameObject.SelfAndDescendants(includeInactive))
                    yield return go;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return SelfAndDescendants(includeInactive).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return SelfAndDescendants(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// Inactive parents are searched too in this stub; Unity's GetComponentInParent without
        /// includeInactive considers only active game objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in Host.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
                {
                    Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) t = root.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Host.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
        /// <summary>
        /// Only the name form exists: no argument and no SendMessageOptions, so a missing receiver
        /// always logs the error that Unity gives under its default RequireReceiver option.
        /// </summary>
        public void SendMessageUpwards(string methodName)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components.ToList())
                    if (c is MonoBehaviour mb) received |= Messages.Send(mb, methodName);
            if (!received)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }
    }
}
