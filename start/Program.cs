using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace QuateVia.Start
{
    /// <summary>
    /// Starts the game as Unity would: builds the first scene with the game's start component, runs
    /// frames, and turns each line typed on standard input into a click: `Component.Method [arguments]`
    /// calls that public method on the active component of that type, then frames run on.
    /// `wait SECONDS` runs frames for that long; `show` lists the active objects; `press PATH` taps the
    /// active button at the end of the path of object names (e.g. `Compass/button`). End of input quits.
    /// </summary>
    public static class Program
    {
        const float FrameTime = 1 / 30f;

        public static int Main(string[] args)
        {
            Host.SceneBuilder = SceneTable.BuildScene;
            Host.AssetLoader = SceneTable.LoadAsset;
            SceneTable.StartGame(args.Length > 0 ? args[0] : null);
            Host.Run(1, FrameTime);
            string line;
            while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words[0] == "wait") Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture), FrameTime);
                else if (words[0] == "show") Show();
                else if (words[0] == "press") { Press(string.Join(" ", words.Skip(1))); Host.Run(0.5f, FrameTime); }
                else { Click(words); Host.Run(0.5f, FrameTime); }
            }
            Application.Quit();
            return 0;
        }

        /// <summary>Prints the active objects, each under its parent, with its components and text.</summary>
        static void Show()
        {
            GameObject[] active = UnityEngine.Object.FindObjectsOfType<GameObject>();
            void Print(GameObject go, string indent)
            {
                TMPro.TMP_Text text = go.GetComponent<TMPro.TMP_Text>();
                Console.WriteLine(indent + go.name + " [" + string.Join(", ", go.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name)) + "]"
                    + (text != null ? " \"" + text.text + "\"" : ""));
                foreach (GameObject child in active.Where(a => a.transform.parent == go.transform)) Print(child, indent + "  ");
            }
            foreach (GameObject root in active.Where(a => a.transform.parent == null)) Print(root, "");
        }

        /// <summary>Taps the active button whose object and nearest ancestors have the path's names,
        /// as the event system submits it: only an interactable button calls its listeners.</summary>
        static void Press(string path)
        {
            string[] names = path.Split('/');
            bool Matches(Transform t)
            {
                for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                    if (t == null || t.name != names[i]) return false;
                return true;
            }
            UnityEngine.UI.Button button = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().FirstOrDefault(b => Matches(b.transform));
            if (button == null) Console.WriteLine("No active button " + path);
            else button.OnSubmit(null);
        }

        /// <summary>Calls the public method on the first active component of the named type.</summary>
        static void Click(string[] words)
        {
            int dot = words[0].LastIndexOf('.');
            if (dot < 0) { Console.WriteLine("Type Component.Method [arguments]"); return; }
            string typeName = words[0].Substring(0, dot), methodName = words[0].Substring(dot + 1);
            Component target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == typeName);
            if (target == null) { Console.WriteLine("No active " + typeName); return; }
            string[] given = words.Skip(1).ToArray();
            // The first overload of that arity whose parameters take the given words.
            object[] values = null;
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= given.Length && m.GetParameters().Length >= given.Length
                    && (values = TryConvert(m.GetParameters(), given)) != null);
            if (method == null) { Console.WriteLine("No method " + methodName + " taking " + string.Join(" ", given) + " on " + typeName); return; }
            object result = method.Invoke(target, values);
            if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        }

        static object[] TryConvert(ParameterInfo[] parameters, string[] given)
        {
            try { return parameters.Select((p, i) => i < given.Length ? Convert(given[i], p.ParameterType) : p.DefaultValue).ToArray(); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException) { return null; }
        }

        static object Convert(string text, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(string)) return text;
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
