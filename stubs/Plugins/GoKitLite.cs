// Stand-in for the Prime31 GoKitLite tween plug-in: position, rotation, scale, colour and property
// tweens that move their values over game time with the easing asked, chained with next,
// stoppable, calling their completion handler at the end.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Prime31.GoKitLite
{
    /// <summary>
    /// A single GoKitLite object, made on first access to instance and kept across scene loads,
    /// holds every tween in a list and advances each one in Update by the frame's Time.deltaTime. A
    /// tween reads its start values through its begin action only when its delay runs out, so a
    /// delayed tween starts from where the object is at that moment. When the tween ends, it
    /// applies the end value, calls its completion handler and then adds its chained next tween to
    /// the list. A tween whose transform has been destroyed is dropped without completing.
    /// </summary>
    public class GoKitLite : MonoBehaviour
    {
        static GoKitLite current;
        readonly List<Tween> tweens = new List<Tween>();
        int lastId;

        public static bool HasInstance { get { return current != null; } }
        public static GoKitLite instance
        {
            get
            {
                if (current == null)
                {
                    current = new GameObject("GoKitLite").AddComponent<GoKitLite>();
                    DontDestroyOnLoad(current.gameObject);
                }
                return current;
            }
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
                if (tween.Tick(Time.deltaTime)) tweens.Remove(tween);
        }

        Tween Add(Transform trans, float duration, Action<Tween> begin)
        {
            var tween = new Tween(this, ++lastId, trans, duration, begin);
            tweens.Add(tween);
            return tween;
        }

        public Tween positionTo(Transform trans, float duration, Vector3 target, bool isRelative)
        {
            return Add(trans, duration, t => { Vector3 from = trans.position, to = isRelative ? from + target : target; t.apply = f => trans.position = Vector3.LerpUnclamped(from, to, f); });
        }
        /// <summary>Moves the Euler angles, so a relative (0, 0, 720) spins twice.</summary>
        public Tween rotationTo(Transform trans, float duration, Vector3 target, bool isRelative)
        {
            return Add(trans, duration, t =>
            {
                Vector3 from = trans.eulerAngles, to = isRelative ? from + target : target;
                if (!isRelative) for (int i = 0; i < 3; i++) to[i] = from[i] + Mathf.DeltaAngle(from[i], to[i]);
                t.apply = f => trans.eulerAngles = Vector3.LerpUnclamped(from, to, f);
            });
        }
        public Tween scaleTo(Transform trans, float duration, Vector3 target, bool isRelative)
        {
            return Add(trans, duration, t => { Vector3 from = trans.localScale, to = isRelative ? from + target : target; t.apply = f => trans.localScale = Vector3.LerpUnclamped(from, to, f); });
        }
        public Tween scaleFrom(Transform trans, float duration, Vector3 target, bool isRelative)
        {
            Vector3 to = trans.localScale, from = isRelative ? to + target : target;
            trans.localScale = from;
            return Add(trans, duration, t => t.apply = f => trans.localScale = Vector3.LerpUnclamped(from, to, f));
        }
        /// <summary>Tweens the colour property of the transform's renderer material.</summary>
        public Tween colorTo(Transform trans, float duration, Color target, string materialProperty, bool isRelative, bool sharedMaterial)
        {
            return Add(trans, duration, t =>
            {
                Material m = sharedMaterial ? trans.GetComponent<Renderer>().sharedMaterial : trans.GetComponent<Renderer>().material;
                Color from = m.GetColor(materialProperty), to = isRelative ? from + target : target;
                t.apply = f => m.SetColor(materialProperty, from + (to - from) * f);
            });
        }
        /// <summary>The project's own addition: tweens a UI graphic's colour.</summary>
        public Tween GraphicColorTo(UnityEngine.UI.Graphic graphic, float duration, Color target)
        {
            return Add(graphic.transform, duration, t => { Color from = graphic.color; t.apply = f => graphic.color = from + (target - from) * f; });
        }
        public Tween propertyTween(FloatTweenProperty property, float duration)
        {
            return propertyTween(null, property, duration);
        }
        public Tween propertyTween(Transform trans, FloatTweenProperty property, float duration)
        {
            return Add(trans, duration, property.Begin);
        }
        public void stopTween(int id) { stopTween(id, false); }
        public void stopTween(int id, bool bringToCompletion)
        {
            Tween tween = tweens.Find(t => t.id == id);
            if (tween == null) return;
            tweens.Remove(tween);
            if (bringToCompletion) tween.Complete();
        }
        public void stopAllTweens(bool bringToCompletion)
        {
            foreach (Tween tween in tweens.ToArray()) stopTween(tween.id, bringToCompletion);
        }

        public class Tween
        {
            readonly GoKitLite owner;
            internal readonly int id;
            readonly Transform transform;
            readonly float duration;
            readonly Action<Tween> begin;
            internal Action<float> apply;
            float delay, elapsed;
            bool begun;
            Func<float, float, float, float, float> ease = GoKitLiteEasing.Linear.EaseNone;
            Action<Transform> completionHandler;
            Tween nextTween;

            internal Tween(GoKitLite owner, int id, Transform transform, float duration, Action<Tween> begin)
            {
                this.owner = owner; this.id = id; this.transform = transform; this.duration = duration; this.begin = begin;
            }

            public int getId() { return id; }
            public Tween setDelay(float seconds) { delay = seconds; return this; }
            public Tween setEaseFunction(Func<float, float, float, float, float> easeFunction) { ease = easeFunction; return this; }
            public Tween setCompletionHandler(Action<Transform> handler) { completionHandler = handler; return this; }

            /// <summary>Chains a property tween that starts when this one ends; the returned tween is the chain's end.</summary>
            public Tween next(float duration, FloatTweenProperty property)
            {
                nextTween = new Tween(owner, ++owner.lastId, transform, duration, property.Begin);
                return nextTween;
            }

            /// <summary>Advances the tween; true when it has ended (or its target is gone).</summary>
            internal bool Tick(float dt)
            {
                if (!ReferenceEquals(transform, null) && transform == null) return true;
                if (delay > 0) { delay -= dt; if (delay > 0) return false; dt = -delay; delay = 0; }
                if (!begun) { begun = true; begin(this); }
                elapsed += dt;
                if (elapsed < duration) { apply?.Invoke(ease(elapsed, 0, 1, duration)); return false; }
                Complete();
                return true;
            }

            internal void Complete()
            {
                if (!begun) { begun = true; begin(this); }
                apply?.Invoke(1);
                completionHandler?.Invoke(transform);
                if (nextTween != null) owner.tweens.Add(nextTween);
            }
        }
    }

    /// <summary>Tweens a float property or field of any object, such as a Light's intensity.</summary>
    public class FloatTweenProperty
    {
        readonly object target;
        readonly string propertyName;
        readonly float endValue;
        readonly bool isRelative;

        public FloatTweenProperty(object target, string propertyName, float endValue, bool isRelative = false)
        {
            this.target = target; this.propertyName = propertyName; this.endValue = endValue; this.isRelative = isRelative;
        }

        internal void Begin(GoKitLite.Tween tween)
        {
            PropertyInfo property = target.GetType().GetProperty(propertyName);
            FieldInfo field = property == null ? target.GetType().GetField(propertyName) : null;
            float from = Convert.ToSingle(property != null ? property.GetValue(target) : field.GetValue(target));
            float to = isRelative ? from + endValue : endValue;
            tween.apply = f =>
            {
                if (target is UnityEngine.Object o && o == null) return;
                float value = from + (to - from) * f;
                if (property != null) property.SetValue(target, value); else field.SetValue(target, value);
            };
        }
    }

    /// <summary>Robert Penner's easing equations: (time, start, change, duration).</summary>
    public static class GoKitLiteEasing
    {
        public static class Linear
        {
            public static float EaseNone(float t, float b, float c, float d) { return c * t / d + b; }
        }
        public static class Quadratic
        {
            public static float EaseIn(float t, float b, float c, float d) { t /= d; return c * t * t + b; }
        }
        public static class Cubic
        {
            public static float EaseIn(float t, float b, float c, float d) { t /= d; return c * t * t * t + b; }
        }
        public static class Quartic
        {
            public static float EaseInOut(float t, float b, float c, float d)
            {
                t /= d / 2;
                if (t < 1) return c / 2 * t * t * t * t + b;
                t -= 2;
                return -c / 2 * (t * t * t * t - 2) + b;
            }
        }
        public static class Exponential
        {
            public static float EaseIn(float t, float b, float c, float d) { return t == 0 ? b : c * Mathf.Pow(2, 10 * (t / d - 1)) + b; }
            public static float EaseOut(float t, float b, float c, float d) { return t == d ? b + c : c * (-Mathf.Pow(2, -10 * t / d) + 1) + b; }
        }
        public static class Sinusoidal
        {
            public static float EaseInOut(float t, float b, float c, float d) { return -c / 2 * (Mathf.Cos(Mathf.PI * t / d) - 1) + b; }
        }
        public static class Circular
        {
            public static float EaseInOut(float t, float b, float c, float d)
            {
                t /= d / 2;
                if (t < 1) return -c / 2 * (Mathf.Sqrt(1 - t * t) - 1) + b;
                t -= 2;
                return c / 2 * (Mathf.Sqrt(1 - t * t) + 1) + b;
            }
        }
        public static class Back
        {
            const float s = 1.70158f;
            public static float EaseIn(float t, float b, float c, float d) { t /= d; return c * t * t * ((s + 1) * t - s) + b; }
            public static float EaseOut(float t, float b, float c, float d) { t = t / d - 1; return c * (t * t * ((s + 1) * t + s) + 1) + b; }
        }
    }
}
