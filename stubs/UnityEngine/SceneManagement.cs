// Stand-in for UnityEngine.SceneManagement: scenes are built by the host's scene table when loaded.
// Also UnityEngine.Rendering's ShadowCastingMode.

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name) { this.name = name ?? ""; }
        public string name { get; }
        public bool isLoaded { get { string n = name; return Host.loadedScenes.Contains(n); } }
        public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
        public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return (name ?? "").GetHashCode(); }
    }

    /// <summary>A load is carried out at the end of the frame, as Unity does; the host builds the scene.</summary>
    public static class SceneManager
    {
        public static Scene GetSceneByName(string name) { return new Scene(Host.loadedScenes.Contains(name) ? name : null); }
        public static void LoadScene(string sceneName) { Host.QueueScene(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Host.QueueScene(sceneName, mode); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { Host.UnloadScene(sceneName); return new AsyncOperation(); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { }
}
