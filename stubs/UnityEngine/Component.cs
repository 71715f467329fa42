// Stand-in for Component, Behaviour and MonoBehaviour: Unity's messages in Unity's order
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and their yield
// instructions (WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner?.transform; } }
        public override string name { get { return owner?.name; } set { if (owner != null) owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string t) { return owner.CompareTag(t); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { owner.GetComponentsInChildren(results); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) mb.EnabledChanged();
            }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && owner != null && owner.activeInHierarchy; } }
    }

    /// <summary>Finds and calls Unity's message methods by name, public or not, on the most derived
    /// type that declares them.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            cache[(type, name)] = m;
            return m;
        }

        public static bool Send(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                // Unity logs an exception thrown from a message method and goes on; this stub does
                // the same unless Host.ThrowExceptions is set, in which case the original
                // exception, with its stack trace, is thrown on to the caller.
                if (Host.ThrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return true;
            }
            if (result is IEnumerator routine) target.StartCoroutine(routine);
            return true;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabledCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal void OnActivated()
        {
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                Host.Track(this);
                Messages.Send(this, "Awake");
            }
            if (enabledFlag && !onEnabledCalled && owner.activeInHierarchy)
            {
                onEnabledCalled = true;
                Messages.Send(this, "OnEnable");
            }
        }

        internal void OnDeactivated()
        {
            StopAllCoroutines();
            if (onEnabledCalled)
            {
                onEnabledCalled = false;
                Messages.Send(this, "OnDisable");
            }
        }

        internal void EnabledChanged()
        {
            if (owner == null || !owner.activeInHierarchy || owner.isAsset) return;
            if (enabledFlag) OnActivated();
            else if (onEnabledCalled)
            {
                onEnabledCalled = false;
                Messages.Send(this, "OnDisable");
            }
        }

        internal bool ReadyForFrame { get { return awoken && !destroyed && enabledFlag && owner != null && owner.activeInHierarchy; } }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return new Coroutine(this, routine) { done = true };
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        /// <summary>
        /// Only the Coroutine overloads of StartCoroutine and StopCoroutine exist here; Unity also
        /// takes a method name or the IEnumerator itself.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList()) c.done = true;
            coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal static Coroutine current;
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingFor;
        float resumeAt;
        int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>True when the thing it waits for lets it go on in this phase of the frame.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            switch (waitingFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds w: return !endOfFrame && Time.time >= resumeAt - 1e-5f;
                case Coroutine c: return !endOfFrame && c.done;
                case AsyncOperation a: return !endOfFrame && a.isDone;
                default: return !endOfFrame && Time.frameCount > resumeFrame;
            }
        }

        internal void Step()
        {
            Coroutine previous = current;
            current = this;
            try
            {
                while (!done && stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    bool moved;
                    try { moved = top.MoveNext(); }
                    catch (Exception e)
                    {
                        Finish();
                        Debug.LogException(e);
                        if (Host.ThrowExceptions) throw;
                        return;
                    }
                    if (done) return;
                    if (!moved) { stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is IEnumerator nested) { stack.Push(nested); continue; }
                    waitingFor = y;
                    resumeFrame = Time.frameCount;
                    if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                    if (y is Coroutine co && co.done) continue;
                    return;
                }
                if (!done) Finish();
            }
            finally { current = previous; }
        }

        void Finish()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Holds only isDone, which starts true for a new instance; Unity's AsyncOperation also
        /// reports progress, allowSceneActivation, priority and a completed event.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }
}
