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
    /// `wait SECONDS` runs frames for that long; `show` lists the active objects; `level NAME` starts
    /// that level of the levels file; `tap THING` clicks the active object of that name, text or
    /// sprite, `drag THING THING` drags the first onto the second, and `type FIELD TEXT` sets the active
    /// input field of that name. End of input quits.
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
                else if (words[0] == "level") { StartLevel(line.Substring(5).Trim()); Host.Run(0.5f, FrameTime); }
                else if (words[0] == "tap" && words.Length == 2) { Tap(words[1]); Host.Run(0.5f, FrameTime); }
                else if (words[0] == "drag" && words.Length == 3) { Drag(words[1], words[2]); Host.Run(0.5f, FrameTime); }
                else if (words[0] == "type" && words.Length >= 2) Type(words[1], string.Join(" ", words.Skip(2)));
                else { Click(words); Host.Run(0.5f, FrameTime); }
            }
            Application.Quit();
            return Environment.ExitCode;
        }

        /// <summary>Prints the active objects, each under its parent, with its components and text.</summary>
        static void Show()
        {
            GameObject[] active = UnityEngine.Object.FindObjectsOfType<GameObject>();
            void Print(GameObject go, string indent)
            {
                TMPro.TMP_Text text = go.GetComponent<TMPro.TMP_Text>();
                Sprite sprite = SpriteOf(go);
                Console.WriteLine(indent + go.name + " [" + string.Join(", ", go.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name)) + "]"
                    + (text != null ? " \"" + text.text + "\"" : "") + (sprite != null ? " sprite " + sprite.name : ""));
                foreach (GameObject child in active.Where(a => a.transform.parent == go.transform)) Print(child, indent + "  ");
            }
            foreach (GameObject root in active.Where(a => a.transform.parent == null)) Print(root, "");
        }

        static Sprite SpriteOf(GameObject go)
        {
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
            return renderer != null ? renderer.sprite : image != null ? image.sprite : null;
        }

        /// <summary>The active objects with the name, or showing the text or the sprite.</summary>
        static GameObject[] Find(string thing)
        {
            GameObject[] found = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go.name == thing
                || go.GetComponent<TMPro.TMP_Text>()?.text == thing || SpriteOf(go)?.name == thing).ToArray();
            if (found.Length == 0) Console.WriteLine("Nothing active shows " + thing);
            return found;
        }

        /// <summary>Starts the named level of the game's levels file through GameHandler.</summary>
        static void StartLevel(string name)
        {
            if (QuateVia.levels.GameLevels.Instance == null) QuateVia.levels.GameLevels.CreateInstance();
            var levels = QuateVia.levels.GameLevels.Instance.levels;
            var level = levels.FirstOrDefault(l => l.FullName == name);
            if (level == null) Console.WriteLine("No level " + name + "; levels: " + string.Join(", ", levels.Select(l => l.FullName)));
            else QuateVia.ingame.GameHandler.Instance.StartLevel(level);
        }

        /// <summary>A click on the thing: on its UI button, else with the mouse through the main camera.</summary>
        static void Tap(string thing)
        {
            GameObject[] found = Find(thing);
            var button = found.Select(go => go.GetComponentInParent<UnityEngine.EventSystems.IPointerClickHandler>()).FirstOrDefault(b => b != null);
            if (button != null) { button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)); return; }
            if (found.Length == 0 || Camera.main == null) return;
            Input.mousePosition = Camera.main.WorldToScreenPoint(found[0].transform.position);
            Input.SetMouseButton(0, true);
            Host.Frame(FrameTime);
            Input.SetMouseButton(0, false);
        }

        /// <summary>Types the text into the active input field of that name.</summary>
        static void Type(string field, string text)
        {
            TMPro.TMP_InputField input = UnityEngine.Object.FindObjectsOfType<TMPro.TMP_InputField>().FirstOrDefault(f => f.name == field);
            if (input == null) Console.WriteLine("No active input field " + field);
            else input.text = text;
        }

        /// <summary>Presses on the first thing, drags it with the pointer onto the second and lets go.</summary>
        static void Drag(string thing, string onto)
        {
            GameObject go = Find(thing).FirstOrDefault(g => g.GetComponentInParent<UnityEngine.EventSystems.IDragHandler>() != null);
            GameObject target = Find(onto).FirstOrDefault();
            if (go == null || target == null) return;
            var data = new UnityEngine.EventSystems.PointerEventData(null) { dragging = true };
            Input.mousePosition = go.transform.position;
            go.GetComponentInParent<UnityEngine.EventSystems.IPointerDownHandler>()?.OnPointerDown(data);
            Input.mousePosition = target.transform.position;
            go.GetComponentInParent<UnityEngine.EventSystems.IDragHandler>().OnDrag(data);
            go.GetComponentInParent<UnityEngine.EventSystems.IEndDragHandler>()?.OnEndDrag(data);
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
