// Stand-in for the Unity engine: its frame loop, scene loading and 2D physics. Engine itself is the
// stand-in's own entry, which the player and the tests call; the engine has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// The length of a frame, which is also the physics step, in seconds.
        /// </summary>
        public const double frameTime = 0.02;

        /// <summary>
        /// The builder of each build index's scene, filled by the player since scene files are not
        /// written.
        /// </summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int? nextScene;

        private static readonly List<Timer> timers = new List<Timer>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static double time;
        private static int frame;

        public static int sceneIndex { get; private set; }

        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// Starts the game anew, as a phone starts the app: every object goes, time runs at normal
        /// speed, no input is held and the scene is loaded.
        /// </summary>
        public static void Start(int sceneBuildIndex)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            timers.Clear();
            Input.Release();
            Time.timeScale = 1;
            quitRequested = false;
            Load(sceneBuildIndex);
        }

        public static void Run(double seconds)
        {
            for (int end = frame + (int)Math.Round(seconds / frameTime); frame < end && !quitRequested;)
            {
                Frame();
            }
        }

        /// <summary>
        /// Awake and Start for new scripts; while time runs, FixedUpdate, physics and triggers;
        /// Update; then the Invokes and coroutines that are due, buttons stop counting as just
        /// pressed, destroyed objects go, and a scene asked for is loaded.
        /// </summary>
        public static void Frame()
        {
            frame++;
            Wake();
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                var step = (float)frameTime * Time.timeScale;
                foreach (var body in Live().SelectMany(o => o.components.OfType<Rigidbody2D>()))
                {
                    body.transform.position += new Vector3(body.velocity.x * step, body.velocity.y * step);
                }
                Triggers();
            }
            Broadcast("Update");

            time += frameTime * Time.timeScale;
            var due = timers.Where(t => t.frame <= frame && t.due <= time + 1e-6).OrderBy(t => t.due).ToList();
            timers.RemoveAll(due.Contains);
            foreach (var timer in due.Where(t => !t.owner.isDestroyed))
            {
                Safely(timer.action);
            }
            Input.EndFrame();

            objects.Where(o => o.doomed).ToList().ForEach(Remove);
            if (nextScene != null)
            {
                Load(nextScene.Value);
            }
        }

        /// <summary>
        /// The live objects of the scene, in the order they were made.
        /// </summary>
        public static List<GameObject> Live()
        {
            return objects.Where(o => o.activeInHierarchy).ToList();
        }

        /// <summary>
        /// Sends a message to every started script of the live objects, as the engine sends
        /// OnApplicationPause.
        /// </summary>
        public static void Broadcast(string methodName, object value = null)
        {
            foreach (var script in Scripts(Live()).Where(s => s.started && s.gameObject.activeInHierarchy))
            {
                Call(script, methodName, value);
            }
        }

        /// <summary>
        /// Keeps the object and its children out of the scene as a prefab: they don't run and are
        /// not found.
        /// </summary>
        public static GameObject Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            prefab.transform.children.ForEach(child => Prefab(child.gameObject));
            return prefab;
        }

        internal static void Schedule(Object owner, float seconds, Action action)
        {
            timers.Add(new Timer { owner = owner, due = time + seconds, frame = frame + 1, action = action });
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine != null && routine.MoveNext())
            {
                Schedule(owner, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => Resume(owner, routine));
            }
        }

        /// <summary>
        /// Calls a script's method by name, private ones too, logging what it throws as the engine
        /// does.
        /// </summary>
        internal static object Call(MonoBehaviour script, string methodName, object value = null)
        {
            var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object result = null;
            if (method != null)
            {
                Safely(() => result = method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value }));
            }
            return result;
        }

        /// <summary>
        /// Copies the object with its children and components; fields that point into the copied
        /// hierarchy point at the copy.
        /// </summary>
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Clone(original, map);
            copy.name += "(Clone)";
            foreach (var pair in map)
            {
                for (var type = pair.Key.GetType(); type.IsSubclassOf(typeof(Component)) && type != typeof(Transform) && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(pair.Key);
                        if (value is UnityEvent)
                        {
                            // Listeners added by scripts are not copied.
                            value = new UnityEvent();
                        }
                        else if (value is Object o && map.TryGetValue(o, out var mapped))
                        {
                            value = mapped;
                        }
                        field.SetValue(pair.Value, value);
                    }
                }
            }
            return copy;
        }

        private static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            foreach (var component in original.components)
            {
                map[component] = component.GetType() == typeof(Transform) ? copy.transform : copy.AddComponent(component.GetType());
            }
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var child in original.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>
        /// Awake for each new script of the live objects, all of them before Start for each not yet
        /// started.
        /// </summary>
        private static void Wake()
        {
            var scripts = Scripts(Live());
            foreach (var script in scripts.Where(s => !s.awoken))
            {
                script.awoken = true;
                Call(script, "Awake");
            }
            foreach (var script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
        }

        private static List<MonoBehaviour> Scripts(IEnumerable<GameObject> targets)
        {
            return targets.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>
        /// OnTriggerEnter2D goes to both sides of each pair of boxes that begin to overlap.
        /// </summary>
        private static void Triggers()
        {
            var boxes = Live().SelectMany(o => o.components.OfType<BoxCollider2D>()).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i];
                    var b = boxes[j];
                    var distance = a.transform.position - b.transform.position;
                    if (Math.Abs(distance.x) * 2 < a.size.x + b.size.x && Math.Abs(distance.y) * 2 < a.size.y + b.size.y
                        && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        Send(a.gameObject, "OnTriggerEnter2D", b);
                        Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                }
            }
            touching = now;
        }

        private static void Send(GameObject target, string methodName, object value)
        {
            foreach (var script in Scripts(new[] { target }).Where(s => s.started))
            {
                Call(script, methodName, value);
            }
        }

        private static void Remove(GameObject o)
        {
            o.destroyed = true;
            objects.Remove(o);
            o.transform.children.ToList().ForEach(child => Remove(child.gameObject));
            o.transform.SetParent(null, false);
        }

        private static void Load(int sceneBuildIndex)
        {
            nextScene = null;
            foreach (var o in objects.Where(o => !Kept(o)).ToList())
            {
                o.destroyed = true;
                objects.Remove(o);
            }
            touching.Clear();
            sceneIndex = sceneBuildIndex;
            scenes[sceneBuildIndex]();
            // The new scene starts before the next frame is shown.
            Wake();
        }

        private static bool Kept(GameObject o)
        {
            return o.kept || o.transform.parent is object && Kept(o.transform.parent.gameObject);
        }

        private static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
            }
        }

        private sealed class Timer
        {
            public Object owner;
            public double due;
            public int frame;
            public Action action;
        }
    }
}
