// Stand-in for the Unity engine (not Unity's code): the player loop, the scenes by build index and the command loop
// that lets a player drive the game from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        const float FrameLength = 0.02f;

        static readonly List<(string Name, Action Build)> _scenes = new List<(string Name, Action Build)>();
        static int _scene;
        static string _click;
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static int? PendingScene;
        internal static bool Building;
        internal static bool Quitting;
        internal static int FrameCount;

        // the next build index
        public static void AddScene(string name, Action build) => _scenes.Add((name, build));

        // one command a line, until the input ends or the game quits
        public static void Run(TextReader input)
        {
            Quitting = false;
            LoadPending();
            string line;
            while (Quitting is false && (line = input.ReadLine()) != null)
            {
                // An exception ends the rest of that command's frame, so later Updates,
                // coroutines, animations and the pending scene load wait for the next frame; Unity
                // logs a callback's exception and goes on with the frame.
                try { Command(line); }
                catch (Exception e) { Console.WriteLine($"error: {e}"); }
            }
        }

        static void Command(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "":
                    break;
                case "look":
                    Console.Write(Look());
                    break;
                case "click":
                    _click = argument;
                    Frame();
                    break;
                case "key":
                    Input.Pressed = Enum.Parse<KeyCode>(argument, true);
                    Frame();
                    break;
                case "mouse":
                    float[] xy = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                    Input.mousePosition = new Vector3(xy[0], xy[1], 0);
                    Frame();
                    break;
                case "wait":
                    for (int frames = (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / FrameLength); frames > 0 && Quitting is false; frames--)
                        Frame();
                    break;
                default:
                    Console.WriteLine("commands: look, click NAME, key escape, mouse X Y, wait SECONDS");
                    break;
            }
        }

        // Start for new components, the click, Update, coroutines, animations, then a pending scene load
        internal static void Frame()
        {
            FrameCount++;
            // Every frame advances a fixed 0.02 seconds times timeScale, so "wait 1" runs 50
            // frames; Unity's deltaTime is instead the real time the last frame took.
            Time.deltaTime = FrameLength * Time.timeScale;
            Time.Now += Time.deltaTime;
            StartNew();
            if (_click != null) { Click(_click); }
            _click = null;
            foreach (Component component in LiveComponents())
            {
                if (component.Live && component.Started) { component.Send("Update"); }
            }
            foreach (MonoBehaviour behaviour in LiveComponents().OfType<MonoBehaviour>())
                behaviour.RunCoroutines();
            foreach (Animator animator in LiveComponents().OfType<Animator>())
            {
                if (animator.Live) { animator.Step(Time.deltaTime); }
            }
            Input.Pressed = KeyCode.None;
            LoadPending();
        }

        static void StartNew()
        {
            foreach (Component component in LiveComponents())
            {
                if (component.Live && component.Started is false)
                {
                    component.Started = true;
                    component.Send("Start");
                }
            }
        }

        static void LoadPending()
        {
            if (PendingScene is not int index) { return; }

            PendingScene = null;
            Roots.ToList().ForEach(root => root.Remove());
            _scene = index;
            Building = true;
            _scenes[index].Build();
            Building = false;
            Console.WriteLine($"scene {index} loaded: {_scenes[index].Name}");
            Roots.ToList().ForEach(root => root.Refresh());
            StartNew();
        }

        // like the event system: the image must be hit, then the nearest object up the hierarchy that handles clicks gets it
        static void Click(string name)
        {
            GameObject target = Find(name);
            Image image = target?.GetComponent<Image>();
            if (target == null) { Console.WriteLine($"nothing active is named {name}"); }
            else if (image != null && image.color.a < image.alphaHitTestMinimumThreshold) { Console.WriteLine($"the click goes through the transparent {name}"); }
            else
            {
                for (Transform t = target.transform; t != null; t = t.parent)
                {
                    List<IPointerClickHandler> handlers = t.gameObject.Components.OfType<IPointerClickHandler>().ToList();
                    handlers.ForEach(handler => handler.OnPointerClick(new PointerEventData()));
                    if (handlers.Count > 0) { break; }
                }
            }
        }

        internal static GameObject Find(string name) => Active(Roots, 0).Select(found => found.Object).FirstOrDefault(go => go.name == name);

        internal static List<Component> LiveComponents() => Active(Roots, 0).SelectMany(found => found.Object.Components).Where(c => c.Live).ToList();

        static IEnumerable<(GameObject Object, int Depth)> Active(IEnumerable<GameObject> level, int depth)
        {
            foreach (GameObject go in level.Where(go => go.ActiveSelf).ToList())
            {
                yield return (go, depth);
                foreach (var below in Active(go.transform.Children.Select(child => child.gameObject), depth + 1))
                    yield return below;
            }
        }

        static string Look()
        {
            var text = new StringBuilder($"scene {_scene} {_scenes[_scene].Name}, time scale {F(Time.timeScale)}, cursor {Cursor.Current?.name ?? "default"}\n");
            foreach (var (go, depth) in Active(Roots, 0))
            {
                IEnumerable<string> seen = go.Components.Select(c => c.Describe()).Where(d => d != null);
                text.Append(' ', depth * 2).AppendJoin("  ", seen.Prepend(go.name)).Append('\n');
            }
            return text.ToString();
        }

        internal static string F(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
