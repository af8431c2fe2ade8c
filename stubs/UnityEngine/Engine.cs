// Stand-in for the Unity engine: the engine's loop, with the few members its host (the start and
// the tests) needs to play the engine's part: build and load a scene, make a prefab, run frames,
// and clear everything. There is no physics simulation and no rendering; the host sends those
// messages itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        public const float FrameTime = 1f / 60;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool building;
        internal static string activeScene = "";
        internal static string pendingScene;

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static double now, fixedNow;
        private static long frame;

        private sealed class Timer
        {
            public MonoBehaviour owner;
            public double time;
            public long frame;
            public Action action;
        }

        /// <summary>Registers the code that builds the named scene, as Unity's scene file would.</summary>
        public static void Register(string scene, Action build) => builders[scene] = build;

        /// <summary>Destroys every object and builds the named scene; Awake runs once all its objects exist.</summary>
        public static void Load(string scene)
        {
            DestroyAll();
            activeScene = scene;
            building = true;
            try
            {
                builders[scene]();
            }
            finally
            {
                building = false;
            }
            foreach (var component in SceneObjects().SelectMany(o => o.components).ToArray())
            {
                Awake(component);
            }
        }

        /// <summary>Keeps an object and its children out of the scene, as a prefab.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            foreach (var o in Tree(root))
            {
                o.inScene = false;
            }
            return root;
        }

        public static void Clear()
        {
            DestroyAll();
            pendingDestroy.Clear();
            timers.Clear();
            builders.Clear();
            Physics2D.ignored.Clear();
            Input.Reset();
            pendingScene = null;
            activeScene = "";
            now = fixedNow = 0;
            frame = 0;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
        }

        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Frame();
            }
        }

        /// <summary>One frame: Start, FixedUpdate steps of 0.02 s that move bodies by their velocity,
        /// Update, due Invokes and coroutines, then the frame's Destroys and scene load.</summary>
        public static void Frame(float deltaTime = FrameTime)
        {
            frame++;
            var step = deltaTime * Time.timeScale;
            now += step;
            StartPending();
            // As many fixed steps run as the scaled time allows, with no cap. Unity, by contrast,
            // limits a frame's catch-up through Time.maximumDeltaTime.
            while (fixedNow + FixedStep <= now + 1e-9)
            {
                fixedNow += FixedStep;
                Time.time = (float)fixedNow;
                Time.deltaTime = FixedStep;
                Each("FixedUpdate");
                foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
                {
                    if (body.bodyType != RigidbodyType2D.Static)
                    {
                        body.transform.position += (Vector3)(body.velocity * FixedStep);
                    }
                }
            }
            Time.time = (float)now;
            Time.deltaTime = step;
            StartPending();
            Each("Update");
            Timer due;
            while ((due = timers.Where(t => t.time <= now + 1e-9 && t.frame <= frame).OrderBy(t => t.time).FirstOrDefault()) != null)
            {
                timers.Remove(due);
                if (due.owner.Alive)
                {
                    due.action();
                }
            }
            foreach (var target in pendingDestroy.ToArray())
            {
                DestroyNow(target);
            }
            pendingDestroy.Clear();
            Input.Reset();
            if (pendingScene != null)
            {
                var scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => o.inScene);

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToArray())
            {
                foreach (var o in Tree(child.gameObject))
                {
                    yield return o;
                }
            }
        }

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour script && !script.awoken)
            {
                script.awoken = true;
                Call(script, "Awake", null);
            }
        }

        /// <summary>Runs Start on every enabled script that has not started, as at the top of a frame;
        /// the host calls it before a message that the physics or renderer would send.</summary>
        public static void StartPending()
        {
            foreach (var script in Scripts().Where(s => s.enabled && !s.started).ToArray())
            {
                script.started = true;
                Call(script, "Start", null);
            }
        }

        private static void Each(string method)
        {
            foreach (var script in Scripts().Where(s => s.started).ToArray())
            {
                if (script.Alive && script.enabled && script.gameObject.inScene)
                {
                    Call(script, method, null);
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Scripts() => SceneObjects().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.awoken);

        internal static void Schedule(MonoBehaviour owner, float delay, int frames, Action action)
        {
            timers.Add(new Timer { owner = owner, time = now + delay, frame = frame + frames, action = action });
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Any yielded value other than WaitForSeconds, a nested coroutine included,
                // resumes after one frame here. Unity, by contrast, waits for a yielded nested
                // coroutine to finish.
                var wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
                Schedule(owner, wait, 1, () => Resume(owner, routine));
            }
        }

        /// <summary>Calls an instance method by name, of any access, with or without one argument.
        /// As in Unity, an exception in a script is logged and the game goes on.</summary>
        internal static void Call(object target, string name, object argument)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            try
            {
                method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        private static void DestroyAll()
        {
            foreach (var o in objects.Where(o => o.transform.parent is null).ToArray())
            {
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            var root = (GameObject)target;
            foreach (var o in Tree(root).ToArray())
            {
                o.destroyed = true;
                objects.Remove(o);
                o.components.ForEach(c => c.destroyed = true);
            }
            root.transform.parent?.children.Remove(root.transform);
        }

        /// <summary>Copies the hierarchy with each component's serialized fields; a field that points
        /// into the copied hierarchy points to the copy. The copy is in the scene and awake.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in Tree(copy).SelectMany(o => o.components).ToArray())
            {
                Awake(component);
            }
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform.GetType()) { tag = original.tag, layer = original.layer };
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (var child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var serialized = type.Assembly == typeof(Engine).Assembly || field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if (serialized && !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly)
                    {
                        var value = field.GetValue(from);
                        if (value is GameObject o && map.TryGetValue(o.transform, out var moved))
                        {
                            value = ((Transform)moved).gameObject;
                        }
                        else if (value is Component c && map.TryGetValue(c, out moved))
                        {
                            value = moved;
                        }
                        // A list or array value is handed over as the same instance, so the copy
                        // and the original share it. Unity's Instantiate rebuilds serialized lists
                        // and arrays, so its copy gets its own.
                        field.SetValue(to, value);
                    }
                }
            }
        }
    }
}
