// Stand-in for the Unity engine's player loop and screen: runs the frames, loads the scenes that
// the start registers, and plays the game on the console (commands on standard input, the screen
// printed as text).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DigitalRubyShared;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(Object target, double time)> destroys = new List<(Object, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(AudioSource source, AudioClip clip, bool loop)> sounds = new List<(AudioSource, AudioClip, bool)>();
        static string pendingScene;
        static bool loading;
        static Stopwatch clock;

        public static string PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Game");

        /// <summary>
        /// Every line printed so far, for a test to read.
        /// </summary>
        public static readonly List<string> Lines = new List<string>();

        public static bool Quitting { get; internal set; }

        /// <summary>
        /// Called at the end of each frame, for a test to watch what a gesture shows on its way.
        /// </summary>
        public static Action AfterFrame;

        public static void Print(string line)
        {
            lock (Lines)
            {
                Lines.Add(line);
                Console.WriteLine(line);
            }
        }

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

        /// <summary>
        /// Holds an object outside the scene: it gets no messages and no look-up finds it.
        /// </summary>
        public static T Prefab<T>(T component) where T : Component
        {
            component.transform.root.gameObject.prefab = true;
            return component;
        }

        /// <summary>
        /// Drops every object and points persistentDataPath at a folder, as a fresh start would.
        /// </summary>
        public static void Reset(string persistentDataPath)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            destroys.Clear();
            coroutines.Clear();
            sounds.Clear();
            DG.Tweening.DOTween.running.Clear();
            Lines.Clear();
            pendingScene = null;
            AfterFrame = null;
            Quitting = false;
            Time.now = 0;
            PersistentDataPath = persistentDataPath;
        }

        public static void Load(string sceneName)
        {
            Check(sceneName);
            foreach (GameObject go in objects.Where(o => !o.transform.root.gameObject.kept))
            {
                go.destroyed = true;
            }
            objects.RemoveAll(o => o.destroyed);
            int first = objects.Count;
            loading = true;
            try
            {
                scenes[sceneName]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                WakeOwn(go);
            }
        }

        internal static void LoadScene(string sceneName)
        {
            Check(sceneName);
            pendingScene = sceneName;
        }

        static void Check(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
            {
                throw new ArgumentException("No scene is registered as " + sceneName);
            }
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Wake(GameObject go)
        {
            foreach (GameObject each in Tree(go, true))
            {
                WakeOwn(each);
            }
        }

        static void WakeOwn(GameObject go)
        {
            if (loading || go.destroyed || go.IsPrefab || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        static object Send(MonoBehaviour behaviour, string message)
        {
            try
            {
                return behaviour.Send(message);
            }
            catch (Exception e)
            {
                Fail(e);
                return null;
            }
        }

        internal static void Try(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Fail(e);
            }
        }

        static void Fail(Exception e)
        {
            Print("[error] " + (e.InnerException ?? e));
        }

        internal static void DestroyAfter(Object target, float seconds)
        {
            if (target is not null)
            {
                destroys.Add((target, Time.now + seconds));
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.stopped = true;
                    return;
                }
            }
            catch (Exception e)
            {
                coroutine.stopped = true;
                Fail(e);
                return;
            }
            coroutine.yieldedFrame = Time.frameCount;
            // Only WaitForSeconds delays the next step. Any other yielded value resumes on the
            // next frame, including another IEnumerator or Coroutine, unlike Unity, where yielding
            // a coroutine waits for it to finish.
            coroutine.resumeAt = Time.now + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        internal static void PlaySound(AudioSource source, AudioClip clip, bool loop) => sounds.Add((source, clip, loop));

        /// <summary>
        /// Every object of the scene in hierarchy order, the active ones only where asked.
        /// </summary>
        public static IEnumerable<GameObject> Hierarchy(bool activeOnly)
        {
            return objects.Where(o => !o.destroyed && o.transform.parent is null && !o.prefab && (o.activeSelf || !activeOnly))
                .SelectMany(o => Tree(o, activeOnly));
        }

        static IEnumerable<GameObject> Tree(GameObject go, bool activeOnly)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf || !activeOnly)
                {
                    foreach (GameObject each in Tree(child.gameObject, activeOnly))
                    {
                        yield return each;
                    }
                }
            }
        }

        /// <summary>
        /// One frame: input, Start and Update, coroutines, tweens, due destroys, the sounds
        /// started, then a pending scene load.
        /// </summary>
        public static void Frame(Action input = null)
        {
            Time.frameCount++;
            // Time moves on by exactly one sixtieth of a second a frame, however long the frame
            // really took, unlike Unity, whose frame time follows the real clock. The sleep at the
            // end only keeps pace with the wall clock once Run has started it, so a test's frames
            // give the same times at any speed.
            Time.now += FrameTime;
            Input.mouseDown = false;
            Input.key = KeyCode.None;
            Try(input);
            Try(FingersScript.Tick);

            List<MonoBehaviour> behaviours = Hierarchy(true).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                if (Send(behaviour, "Start") is IEnumerator routine)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b && b.gameObject.activeInHierarchy))
            {
                Send(behaviour, "Update");
            }

            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.stopped && coroutine.owner && coroutine.owner.gameObject.activeInHierarchy)
                {
                    if (Time.frameCount > coroutine.yieldedFrame && Time.now >= coroutine.resumeAt - 1e-6)
                    {
                        Step(coroutine);
                    }
                }
                else
                {
                    coroutine.stopped = true;
                    coroutines.Remove(coroutine);
                }
            }

            DG.Tweening.DOTween.Tick(FrameTime);

            foreach (var due in destroys.Where(d => d.time <= Time.now + 1e-6).ToList())
            {
                destroys.Remove(due);
                DestroyNow(due.target);
            }

            foreach (var sound in sounds)
            {
                Print("[audio] " + (sound.clip ? sound.clip.name : "none") + " volume " + sound.source.volume.ToString("0.##", CultureInfo.InvariantCulture) + (sound.loop ? " loop" : ""));
            }
            sounds.Clear();

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Try(() => Load(scene));
            }

            AfterFrame?.Invoke();
            if (clock != null)
            {
                int ahead = (int)(Time.frameCount * 1000.0 / 60 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
            }
        }

        /// <summary>
        /// Objects destroyed here, and those that Load drops, are only flagged and taken off the
        /// lists. No OnDestroy message is sent, unlike Unity, which sends OnDestroy to the
        /// behaviours it destroys.
        /// </summary>
        static void DestroyNow(Object target)
        {
            if (target is GameObject go)
            {
                foreach (GameObject each in Tree(go, false))
                {
                    each.destroyed = true;
                    objects.Remove(each);
                }
                go.transform.parent = null;
            }
            else if (target is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.destroyed = true;
            }
        }

        public static void RunSeconds(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// The console: loads the first scene, runs frames at 60 a second and carries out one command
        /// a line from standard input, until its end, quit or Application.Quit.
        /// </summary>
        public static void Run(string firstScene)
        {
            var queue = new ConcurrentQueue<string>();
            bool ended = false;
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    queue.Enqueue(line);
                }
                ended = true;
            }) { IsBackground = true }.Start();
            clock = Stopwatch.StartNew();
            Time.frameCount = 0;
            Load(firstScene);
            while (!Quitting)
            {
                bool done = ended;
                if (queue.TryDequeue(out string command))
                {
                    Command(command);
                }
                else if (done)
                {
                    break;
                }
                else
                {
                    Frame();
                }
            }
        }

        /// <summary>
        /// One console command: click, swipe, drag, set, key, wait, look or quit.
        /// </summary>
        public static void Command(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            try
            {
                switch (words[0])
                {
                    case "click":
                        Gesture(Find(words[1]), Vector2.zero, 0, 0);
                        break;
                    case "swipe":
                        var ways = new Dictionary<string, Vector2> { ["up"] = new Vector2(0, 200), ["down"] = new Vector2(0, -200), ["left"] = new Vector2(-200, 0), ["right"] = new Vector2(200, 0) };
                        Gesture(Find(words[1]), ways[words[2]], 0, 0.1f);
                        break;
                    case "drag":
                        GameObject from = Find(words[1]);
                        GameObject to = Find(words[2]);
                        if (from && to)
                        {
                            Gesture(from, to.transform.position - from.transform.position, 0.7f, 0.3f);
                        }
                        break;
                    case "set":
                        Set(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                        break;
                    case "key":
                        KeyCode key = Enum.Parse<KeyCode>(words[1]);
                        Frame(() => Input.key = key);
                        break;
                    case "wait":
                        RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "look":
                        Look();
                        break;
                    case "quit":
                        Quitting = true;
                        break;
                    default:
                        Print("unknown command: " + line);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is KeyNotFoundException)
            {
                Print("cannot read the command: " + line);
            }
        }

        /// <summary>
        /// The active object on the screen of that name, NAME#N for the N-th of them.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('#');
            int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            GameObject found = Hierarchy(true).Where(o => o.name == parts[0] && OnScreen(o)).Skip(index).FirstOrDefault();
            if (!found)
            {
                Print("no active object named " + name);
            }
            return found;
        }

        static bool OnScreen(GameObject go)
        {
            Vector3 p = go.transform.position;
            return p.x >= 0 && p.x <= 1080 && p.y >= 0 && p.y <= 1920;
        }

        /// <summary>
        /// The pointer goes down on the object's centre, stays still for the hold, moves that way
        /// over the move time, and goes up; where it went up where it went down, that is a click on
        /// the topmost raycast target there, handled by it or the first parent with a handler.
        /// </summary>
        static void Gesture(GameObject target, Vector2 way, float hold, float move)
        {
            if (!target)
            {
                return;
            }
            Vector2 start = target.transform.position;
            Vector2 last = start + way;
            GameObject pressed = null;
            Frame(() =>
            {
                Input.mouseDown = true;
                var hits = new List<RaycastResult>();
                EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = start }, hits);
                pressed = hits.Count > 0 ? hits[0].gameObject : null;
                FingersScript.Down(start);
            });
            RunSeconds(hold);
            int steps = (int)Math.Round(move / FrameTime);
            for (int i = 1; i <= steps; i++)
            {
                Vector2 at = start + way * ((float)i / steps);
                Frame(() => FingersScript.Move(at));
            }
            Frame(() =>
            {
                FingersScript.Up();
                if (pressed && Math.Abs(last.x - start.x) + Math.Abs(last.y - start.y) < 10)
                {
                    for (Transform t = pressed.transform; t != null; t = t.parent)
                    {
                        var handler = t.gameObject.GetComponent<IPointerClickHandler>();
                        if (handler != null)
                        {
                            handler.OnPointerClick(new PointerEventData(EventSystem.current) { position = last });
                            break;
                        }
                    }
                }
            });
        }

        static void Set(string name, float value)
        {
            GameObject target = Find(name);
            Selectable selectable = target ? target.GetComponent<Selectable>() : null;
            if (!selectable || !selectable.IsInteractable())
            {
                Print(name + " takes no value now");
                return;
            }
            Frame(() =>
            {
                if (selectable is Slider slider)
                {
                    slider.value = value;
                }
                else if (selectable is Dropdown dropdown)
                {
                    dropdown.value = Math.Clamp((int)value, 0, dropdown.options.Count - 1);
                }
            });
        }

        /// <summary>
        /// Prints the screen: each active object on it, indented under its parent, with what it shows.
        /// </summary>
        public static void Look()
        {
            foreach (GameObject go in Hierarchy(true).Where(OnScreen))
            {
                int depth = 0;
                for (Transform t = go.transform.parent; t != null; t = t.parent)
                {
                    depth++;
                }
                var shows = new List<string>();
                foreach (Component component in go.components)
                {
                    switch (component)
                    {
                        case Text text:
                            shows.Add("\"" + text.text.Replace("\r\n", " ").Replace("\n", " ") + "\"");
                            break;
                        case Image image:
                            float angle = image.transform.rotation.eulerAngles.z;
                            shows.Add("[" + (image.sprite ? image.sprite.name : "no sprite") + (Math.Round(angle) % 360 != 0 ? " " + Math.Round(angle) + "°" : "") + "]");
                            break;
                        case Toggle toggle:
                            shows.Add(toggle.isOn ? "on" : "off");
                            break;
                        case Slider slider:
                            shows.Add("value " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
                            break;
                        case Dropdown dropdown:
                            shows.Add("value " + dropdown.value);
                            break;
                        case CanvasGroup group:
                            shows.Add("alpha " + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
                            break;
                    }
                }
                Print(new string(' ', depth * 2) + go.name + (shows.Count > 0 ? " " + string.Join(" ", shows) : ""));
            }
        }
    }
}
