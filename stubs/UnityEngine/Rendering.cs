// Stand-in for rendering (materials, textures, sprites, renderers, lights, cameras, canvases),
// animation, audio and particles: they keep state only (what Unity would draw, play or simulate),
// so the game's logic can be followed and checked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();
        public void SetFloat(int id, float value) { values[id] = value; }
        public float GetFloat(int id) { return values.TryGetValue(id, out object v) && v is float f ? f : 0; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public void SetColor(int id, Color value) { values[id] = value; }
        public Color GetColor(int id) { return values.TryGetValue(id, out object v) && v is Color c ? c : default(Color); }
        internal void CopyTo(MaterialPropertyBlock other) { other.values.Clear(); foreach (var p in values) other.values[p.Key] = p.Value; }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? "Material"; }
        public Material(Material source) { shader = source.shader; name = source.name; color = source.color; renderQueue = source.renderQueue; foreach (var p in source.values) values[p.Key] = p.Value; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 2000;
        public void SetColor(string name, Color value) { values[Shader.PropertyToID(name)] = value; }
        public Color GetColor(string name) { return values.TryGetValue(Shader.PropertyToID(name), out object v) && v is Color c ? c : default(Color); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public enum TextureFormat { ARGB32 }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Apply uploads nothing and ReadPixels copies nothing here, unlike Unity, where ReadPixels
        /// copies pixels from the active render target into the texture.
        /// </summary>
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
    }
    public enum RenderTextureFormat { ARGB32 }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is ignored and the size assumes 100 pixels per unit, so the bounds are always
        /// centred at the origin, whereas in Unity the pivot offsets them.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, name = texture?.name ?? "" };
        }
    }

    public class Renderer : Component
    {
        [NonSerialized] Material instanceMaterial;
        internal MaterialPropertyBlock block = new MaterialPropertyBlock();
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; } = new Material((Shader)null);

        /// <summary>As in Unity, reading this gives a per-object copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instanceMaterial == null) { instanceMaterial = new Material(sharedMaterial); sharedMaterial = instanceMaterial; }
                return instanceMaterial;
            }
            set { instanceMaterial = value; sharedMaterial = value; }
        }
        /// <summary>
        /// The mesh is ignored: the box sits at the position and is sized by lossyScale, not by the
        /// mesh's world-space extents as in Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { properties.CopyTo(block); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { block.CopyTo(dest); }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> blendShapes = new Dictionary<int, float>();
        public void SetBlendShapeWeight(int index, float value) { blendShapes[index] = value; }
        public float GetBlendShapeWeight(int index) { return blendShapes.TryGetValue(index, out float v) ? v : 0; }
    }
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
        public Color color { get; set; } = Color.white;
    }

    /// <summary>The scene's lighting settings, as state.</summary>
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
    }
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public float fieldOfView { get; set; } = 60;
        public float orthographicSize { get; set; } = 5;
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// Draws nothing, even into targetTexture, unlike Unity, which renders the camera's view.
        /// </summary>
        public void Render() { }

        /// <summary>A pinhole camera looking along its forward axis.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = (p.x / Screen.width - 0.5f) * 2 * h * aspect, ny = (p.y / Screen.height - 0.5f) * 2 * h;
            if (orthographic) return new Ray(transform.position + transform.rotation * new Vector3(nx, ny, 0), transform.forward);
            return new Ray(transform.position, transform.rotation * new Vector3(nx, ny, 1));
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float d = orthographic ? 1 : (l.z == 0 ? 1e-5f : l.z);
            return new Vector3((l.x / d / (2 * h * aspect) + 0.5f) * Screen.width, (l.y / d / (2 * h) + 0.5f) * Screen.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ScreenPointToRay(p).GetPoint(p.z); }
    }

    public enum RenderMode { ScreenSpaceOverlay }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public static void ForceUpdateCanvases() { }
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public enum AvatarIKGoal { LeftHand, RightHand }

    /// <summary>Stores its parameters, the state it was asked to play and the IK values it was given.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<AvatarIKGoal, (Vector3 pos, Quaternion rot, float posWeight, float rotWeight)> ik = new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();
        public string playingState { get; private set; }
        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }

        static readonly Dictionary<int, string> hashed = new Dictionary<int, string>();
        /// <summary>Parameters set by hash are kept under their names.</summary>
        public static int StringToHash(string name) { int id = Shader.PropertyToID("animator:" + name); hashed[id] = name; return id; }
        string Name(int id) { return hashed.TryGetValue(id, out string n) ? n : id.ToString(); }
        public void SetFloat(int id, float value) { parameters[Name(id)] = value; }
        public float GetFloat(int id) { return GetFloat(Name(id)); }
        public void SetBool(int id, bool value) { parameters[Name(id)] = value; }
        /// <summary>
        /// The layer and the playing state are ignored, so normalizedTime just loops from 0 to 1
        /// every second of game time, unlike Unity, which reports the progress of the current
        /// state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { normalizedTime = Time.time % 1 }; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0; }
        /// <summary>
        /// Nothing consumes the trigger here; it stays set until ResetTrigger, whereas Unity clears
        /// a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        /// <summary>
        /// Only the state name is kept, with no time, layer or blending.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { playingState = stateName; }
        public void CrossFade(string stateName, float duration) { playingState = stateName; }

        public void SetLookAtPosition(Vector3 position) { lookAtPosition = position; }
        public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
        (Vector3 pos, Quaternion rot, float posWeight, float rotWeight) IkValue(AvatarIKGoal g) { return ik.TryGetValue(g, out var v) ? v : (Vector3.zero, Quaternion.identity, 0f, 0f); }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 p) { var v = IkValue(goal); v.pos = p; ik[goal] = v; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion r) { var v = IkValue(goal); v.rot = r; ik[goal] = v; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float w) { var v = IkValue(goal); v.posWeight = w; ik[goal] = v; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float w) { var v = IkValue(goal); v.rotWeight = w; ik[goal] = v; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) { return IkValue(goal).pos; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) { return IkValue(goal).rot; }
        public float GetIKPositionWeight(AvatarIKGoal goal) { return IkValue(goal).posWeight; }
        public float GetIKRotationWeight(AvatarIKGoal goal) { return IkValue(goal).rotWeight; }
    }
    public class RuntimeAnimatorController : Object { }
    public struct AnimatorStateInfo { public float normalizedTime; }

    public class AnimationClip : Object { }
    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public int playCount { get; private set; }
        public bool Play() { return Play(clip?.name); }
        /// <summary>
        /// This always counts the call and returns true, even with no clip of that name, whereas
        /// Unity returns false when the animation cannot be played.
        /// </summary>
        public bool Play(string animation) { playCount++; return true; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Keeps its state and counts time: a clip plays for its length in game time.</summary>
    public class AudioSource : Behaviour
    {
        float startedAt = float.NegativeInfinity;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public int playCount { get; private set; }
        public bool isPlaying { get { return clip != null && (loop ? startedAt > float.NegativeInfinity : Time.time < startedAt + clip.length / Math.Max(Math.Abs(pitch), 0.01f)); } }
        public float time { get { return isPlaying ? Time.time - startedAt : 0; } set { startedAt = Time.time - value; } }
        public void Play() { startedAt = Time.time; playCount++; }
        public void PlayDelayed(float delay) { startedAt = Time.time + delay; playCount++; }
        public void PlayOneShot(AudioClip oneShot) { playCount++; }
        float pausedAt = float.NaN;
        public void Stop() { startedAt = float.NegativeInfinity; pausedAt = float.NaN; }
        /// <summary>Stops, keeping the play position for UnPause.</summary>
        public void Pause() { if (isPlaying) { float at = time; Stop(); pausedAt = at; } }
        public void UnPause() { if (!float.IsNaN(pausedAt)) { startedAt = Time.time - pausedAt; pausedAt = float.NaN; } }
    }

    [Serializable]
    public struct MinMaxCurve
    {
        public float constant;
        public MinMaxCurve(float constant) { this.constant = constant; }
        public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
    }

    [Serializable]
    public struct MinMaxGradient
    {
        public Color color;
        public MinMaxGradient(Color color) { this.color = color; }
        public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
    }

    /// <summary>Counts what it emits and keeps its modules' values.</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        internal float startSizeMultiplier = 1, startSpeedMultiplier = 1, gravityModifierMultiplier = 1, startLifetimeMultiplier = 1;
        internal MinMaxCurve startLifetime = 5;
        internal MinMaxGradient startColor = Color.white;
        internal int maxParticles = 1000;
        internal bool noiseEnabled;
        internal float octaveMultiplier = 1, strengthMultiplier = 1;
        bool playing;
        public bool isPlaying { get { return playing; } }
        public MainModule main { get { return new MainModule(this); } }
        public NoiseModule noise { get { return new NoiseModule(this); } }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            playing = true;
            if (withChildren) foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>()) child.playing = true;
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren) foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>()) child.playing = false;
        }
        /// <summary>
        /// Emits nothing and keeps no particle count, unlike Unity.
        /// </summary>
        public void Emit(int count) { }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float startSizeMultiplier { get { return ps.startSizeMultiplier; } set { ps.startSizeMultiplier = value; } }
            public float startSpeedMultiplier { get { return ps.startSpeedMultiplier; } set { ps.startSpeedMultiplier = value; } }
            public float gravityModifierMultiplier { get { return ps.gravityModifierMultiplier; } set { ps.gravityModifierMultiplier = value; } }
            public float startLifetimeMultiplier { get { return ps.startLifetimeMultiplier; } set { ps.startLifetimeMultiplier = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
            public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
            public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = value; } }
        }
        public struct NoiseModule
        {
            readonly ParticleSystem ps;
            internal NoiseModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.noiseEnabled; } set { ps.noiseEnabled = value; } }
            public float octaveMultiplier { get { return ps.octaveMultiplier; } set { ps.octaveMultiplier = value; } }
            public float strengthMultiplier { get { return ps.strengthMultiplier; } set { ps.strengthMultiplier = value; } }
        }
    }
    public class ParticleSystemRenderer : Renderer { }
}
