// The host: Unity's player run headless. It loads a scene and runs frames while a person (or a file
// piped in) plays by typed commands, one a line; `screen` prints the UI as text. The calls behind the
// commands are public, so tests drive the game the way a person does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace StandIn
{
    public static class Host
    {
        static string s_scene = "0";
        static bool s_touching;

        /// <summary>Reads the options: --scene NAME|INDEX, --seed N, --data DIR, --screen WxH.</summary>
        public static void Configure(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string v = args[i + 1];
                switch (args[i])
                {
                    case "--scene": s_scene = v; break;
                    case "--seed": UnityEngine.Random.InitState(int.Parse(v)); break;
                    case "--data": Device.dataPath = Path.GetFullPath(v); break;
                    case "--screen":
                        string[] wh = v.ToLowerInvariant().Split('x');
                        Device.screenWidth = int.Parse(wh[0]);
                        Device.screenHeight = int.Parse(wh[1]);
                        break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
        }

        /// <summary>Loads the scene the options name (scene 0 unless set) and runs its first frame. A scene
        /// given by index is built before that frame, one given by name at its start (as LoadScene does).</summary>
        public static void Start()
        {
            int index;
            if (int.TryParse(s_scene, out index))
            {
                SceneManager.LoadScene(index);
                // Unlike Unity, where LoadScene by index or by name only takes effect at the start
                // of the next frame, ProcessPendingLoad builds a scene given by index right away,
                // so it is in place before the first frame runs.
                SceneManager.ProcessPendingLoad();
            }
            else SceneManager.LoadScene(s_scene);
            Engine.Frame();
        }

        /// <summary>Reads commands until `quit` or the end of the input; then the player quits.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while (!Device.quit && (line = input.ReadLine()) != null)
            {
                try
                {
                    if (!Execute(line)) break;
                }
                catch (Exception e)
                {
                    Log.Write("host", e.Message);
                }
            }
            Quit();
        }

        /// <summary>Runs one typed command; false for `quit`.</summary>
        public static bool Execute(string line)
        {
            string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) return true;
            switch (a[0])
            {
                case "wait": Wait(F(a[1])); break;
                case "tap": Tap(Rest(a)); break;
                case "down": Down(Rest(a)); break;
                case "up": Up(Rest(a)); break;
                case "key": Key(KeyOf(a[1])); break;
                case "hold": Hold(KeyOf(a[1]), F(a[2])); break;
                case "click": Click(F(a[1]), F(a[2])); break;
                case "touch": Touch(a[1], F(a[2]), F(a[3])); break;
                case "slide": Slide(a[1], F(a[2])); break;
                case "net": Net(a[1] == "on"); break;
                case "dialog": Dialog(a[1] == "ok"); break;
                case "screen": Print(Screen()); break;
                case "inspect": Print(Inspect(Rest(a))); break;
                case "quit": return false;
                default: Log.Write("host", "unknown command " + a[0]); break;
            }
            return true;
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
        static string Rest(string[] a) { return string.Join(" ", a, 1, a.Length - 1); }
        static KeyCode KeyOf(string s) { return (KeyCode)Enum.Parse(typeof(KeyCode), s, true); }
        static void Print(string text) { Log.output?.Write(text); }

        public static void Wait(float seconds) { Engine.Run(seconds); }

        public static void Tap(string path)
        {
            Down(path);
            Engine.Frame();
            Up(path);
            Engine.Frame();
        }

        public static void Down(string path)
        {
            GameObject go = Reachable(path);
            PointerInput.Down(go, ScreenPoint(go));
        }

        public static void Up(string path)
        {
            GameObject go = Find(path);
            PointerInput.Up(go, ScreenPoint(go));
        }

        public static void Key(KeyCode key)
        {
            Input.SetKey(key, true);
            Engine.Frame();
            Input.SetKey(key, false);
            Engine.Frame();
        }

        public static void Hold(KeyCode key, float seconds)
        {
            Input.SetKey(key, true);
            Engine.Run(seconds);
            Input.SetKey(key, false);
            Engine.Frame();
        }

        public static void Click(float x, float y)
        {
            Input.SetMousePosition(new Vector2(x, y));
            Input.SetMouseButton(0, true);
            Engine.Frame();
            Input.SetMouseButton(0, false);
            Engine.Frame();
        }

        public static void Touch(string phase, float x, float y)
        {
            TouchPhase p = phase == "begin" ? TouchPhase.Began : phase == "move" ? TouchPhase.Moved : TouchPhase.Ended;
            Input.SetTouch(p, new Vector2(x, y));
            s_touching = p != TouchPhase.Ended;
            Engine.Frame();
            if (!s_touching) Input.ClearTouches();
        }

        /// <summary>Drags the slider at path to value (onValueChanged runs if it changes).</summary>
        public static void Slide(string path, float value)
        {
            Reachable(path).GetComponent<Slider>().value = value;
            Engine.Frame();
        }

        public static void Net(bool on)
        {
            Device.internetReachable = on;
            Log.Write("net", on ? "on" : "off");
        }

        public static void Dialog(bool ok) { DialogManager.Instance.Answer(ok); Engine.Frame(); }

        public static void Quit()
        {
            if (!Device.quit) Application.Quit();
        }

        // --- Finding objects ---

        /// <summary>The object at a path from the scene root ("Canvas/Start/Play"), or the one active object of that name.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in Engine.Roots())
                if (root.name == parts[0])
                {
                    Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                    if (t != null) return t.gameObject;
                }
            List<GameObject> named = new List<GameObject>();
            foreach (GameObject root in Engine.Roots()) Collect(root.transform, path, named);
            if (named.Count > 1) named.RemoveAll(g => !g.activeInHierarchy);
            if (named.Count == 1) return named[0];
            throw new ArgumentException(named.Count == 0 ? "no object " + path : path + " names " + named.Count + " objects: give its path");
        }

        static void Collect(Transform t, string name, List<GameObject> found)
        {
            if (t.gameObject.name == name) found.Add(t.gameObject);
            foreach (Transform c in t) Collect(c, name, found);
        }

        static GameObject Reachable(string path)
        {
            GameObject go = Find(path);
            if (!PointerInput.CanReach(go) || !OnScreen(go)) throw new InvalidOperationException("a tap can't reach " + PathOf(go.transform));
            return go;
        }

        public static string PathOf(Transform t)
        {
            return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
        }

        static Vector2 ScreenPoint(GameObject go)
        {
            Vector3 p = go.transform.position;
            return new Vector2(p.x, p.y);
        }

        // --- What the screen shows ---

        /// <summary>Each active Text with its path and text, each visible Image, `*` on what a tap reaches.</summary>
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Engine.Roots())
                ScreenOf(root.transform, sb);
            return sb.ToString();
        }

        static void ScreenOf(Transform t, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy || Hidden(t)) return;
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            bool reach = PointerInput.CanReach(go) && (go.GetComponent<IPointerDownHandler>() != null || go.GetComponent<IPointerUpHandler>() != null || go.GetComponent<IPointerClickHandler>() != null);
            bool shown = text != null && text.enabled && !string.IsNullOrEmpty(text.text);
            bool pictured = image != null && image.enabled && image.color.a > 0f;
            if ((shown || pictured || reach) && OnScreen(go))
            {
                sb.Append(reach ? "* " : "  ").Append(PathOf(t));
                if (pictured) sb.Append(" [image" + (image.sprite != null ? " " + image.sprite.name : "") + "]");
                if (shown) sb.Append(": ").Append(text.text.Replace("\n", " / "));
                sb.Append('\n');
            }
            foreach (Transform c in t) ScreenOf(c, sb);
        }

        static bool Hidden(Transform t)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            return g != null && g.alpha <= 0f;
        }

        /// <summary>Whether a UI object of an overlay canvas lies at least partly on the screen and is not scaled to nothing.</summary>
        static bool OnScreen(GameObject go)
        {
            RectTransform rt = go.transform as RectTransform;
            Canvas canvas = go.GetComponentInParent<Canvas>();
            if (rt == null || canvas == null || canvas.renderMode == RenderMode.WorldSpace) return true;
            Vector3 scale = rt.lossyScale;
            if (scale.x == 0f || scale.y == 0f) return false;
            Vector3 offset = new Vector3(Device.screenWidth / 2f, Device.screenHeight / 2f, 0f) - canvas.transform.position;
            Vector3[] c = new Vector3[4];
            rt.GetWorldCorners(c);
            float minX = Mathf.Min(c[0].x, c[2].x) + offset.x, maxX = Mathf.Max(c[0].x, c[2].x) + offset.x;
            float minY = Mathf.Min(c[0].y, c[2].y) + offset.y, maxY = Mathf.Max(c[0].y, c[2].y) + offset.y;
            return maxX > 0f && minX < Device.screenWidth && maxY > 0f && minY < Device.screenHeight;
        }

        // --- inspect ---

        public static string Inspect(string path)
        {
            GameObject go = Find(path);
            StringBuilder sb = new StringBuilder();
            Transform t = go.transform;
            sb.AppendFormat("{0} active={1} activeInHierarchy={2} layer={3} tag={4}\n", PathOf(t), go.activeSelf, go.activeInHierarchy, go.layer, go.tag);
            sb.AppendFormat("  position={0} rotation={1} scale={2}\n", t.position, t.eulerAngles, t.localScale);
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Transform) continue;
                sb.Append("  ").Append(c.GetType().Name).Append(c is Behaviour b && !b.enabled ? " (disabled)" : "").Append('\n');
                foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.DeclaringType == typeof(Component) || m.DeclaringType == typeof(Behaviour) || m.DeclaringType == typeof(MonoBehaviour) || m.DeclaringType == typeof(UnityEngine.Object) || m.DeclaringType == typeof(object)) continue;
                    object v;
                    try
                    {
                        if (m is FieldInfo f) v = f.GetValue(c);
                        else if (m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0 && p.Name != "material" && p.Name != "materials" && p.Name != "mesh") v = p.GetValue(c);
                        else continue;
                    }
                    catch (Exception) { continue; }
                    sb.Append("    ").Append(m.Name).Append(" = ").Append(Show(v)).Append('\n');
                }
            }
            return sb.ToString();
        }

        static string Show(object v)
        {
            if (v is UnityEngine.Object o) return o ? o.name : "null";
            if (v is string s) return "\"" + s + "\"";
            if (v is Array a) return v.GetType().GetElementType().Name + "[" + a.Length + "]";
            if (v is System.Collections.ICollection c) return v.GetType().Name + "(" + c.Count + ")";
            return v == null ? "null" : Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
