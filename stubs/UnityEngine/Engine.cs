// Stand-in for Unity's player loop: scenes that the start registers, frames of simulated game time,
// the messages (Awake, Start, Update, FixedUpdate, triggers), coroutines, the physics step and
// the audio sources that play on awake.
// Engine is what the start drives; the rest is what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal string Name;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal double ResumeAt;
        internal AsyncOperation Operation;
        internal int SteppedFrame;
        internal bool Done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Engine
    {
        /// <summary>
        /// Every Frame advances exactly one fixed step, so FixedUpdate runs once per frame (when
        /// timeScale is above zero). In Unity, frame times vary and FixedUpdate can run zero or
        /// several times in one frame.
        /// </summary>
        public const float FixedStep = 0.02f;

        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static HashSet<long> _touching = new HashSet<long>();
        static string _pendingScene;
        static AsyncOperation _pendingOperation;
        static bool _inFrame;
        static int _frame;
        static double _time;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> ToDestroy = new List<Object>();
        internal static bool Building;

        public static string SceneName { get; private set; }
        public static double GameTime { get { return _time; } }

        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        // A prefab: an object kept out of the scene, to be instantiated.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go._inScene = false;
            return go;
        }

        // The scene's objects, in the order they were made.
        public static GameObject[] SceneObjects()
        {
            return Objects.Where(go => go.InScene).ToArray();
        }

        // Clears the scene's objects and builds the named one; the objects wake after all are built.
        public static bool LoadScene(string name)
        {
            Action build;
            if (name == null || !_scenes.TryGetValue(name, out build))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded: it is not in the build");
                return false;
            }
            foreach (GameObject go in Objects)
            {
                go._destroyed = true;
                foreach (Component c in go._components) c._destroyed = true;
            }
            Objects.Clear();
            Coroutines.Clear();
            ToDestroy.Clear();
            _touching.Clear();
            SceneName = name;
            Building = true;
            try { build(); }
            finally { Building = false; }
            foreach (GameObject go in Objects.ToArray()) AwakeObject(go);
            return true;
        }

        // What the scripts ask for: in a frame it happens at the frame's end, as in Unity.
        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            // Called outside a frame, the load happens at once. In Unity, a scene load does not
            // complete within the call but in a later frame.
            if (!_inFrame)
            {
                Load(name, operation);
                return;
            }
            _pendingScene = name;
            _pendingOperation = operation;
        }

        static void Load(string name, AsyncOperation operation)
        {
            if (LoadScene(name) && operation != null) operation.isDone = true;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            _inFrame = true;
            _frame++;
            float dt = FixedStep * Time.timeScale;
            _time += dt;
            Input.BeginFrame();

            foreach (MonoBehaviour b in Live())
            {
                if (!b._started && b._awoken)
                {
                    b._started = true;
                    Call(b, "Start");
                }
            }

            if (Time.timeScale > 0f)
            {
                Time.deltaTime = FixedStep;
                foreach (MonoBehaviour b in Live()) Call(b, "FixedUpdate");
                PhysicsStep();
            }

            Time.deltaTime = dt;
            foreach (MonoBehaviour b in Live()) Call(b, "Update");

            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Done || c.SteppedFrame == _frame) continue;
                if (c.Operation != null ? c.Operation.isDone : _time >= c.ResumeAt - 1e-6) Step(c);
            }
            Coroutines.RemoveAll(c => c.Done);

            foreach (Object o in ToDestroy.ToArray()) DestroyNow(o);
            ToDestroy.Clear();
            _inFrame = false;

            if (_pendingScene != null)
            {
                string name = _pendingScene;
                AsyncOperation operation = _pendingOperation;
                _pendingScene = null;
                _pendingOperation = null;
                Load(name, operation);
            }
        }

        // The enabled behaviours of the scene's active objects, in the order they were made.
        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                foreach (Component c in go._components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b != null && b.enabled && !b._destroyed) list.Add(b);
                }
            }
            return list;
        }

        // Sends a message to the enabled behaviours of an active object (OnMouseUpAsButton, triggers).
        public static void SendMessage(GameObject go, string message, object argument = null)
        {
            if (go == null || !go.InScene || !go.activeInHierarchy) return;
            foreach (Component c in go._components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b != null && b.enabled && !b._destroyed && go.activeInHierarchy) Call(b, message, argument);
            }
        }

        static void Call(MonoBehaviour b, string message, object argument = null)
        {
            MethodInfo m = FindMethod(b.GetType(), message);
            if (m == null) return;
            object result = Invoke(b, m, m.GetParameters().Length == 1 ? new[] { argument } : null);
            if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result, null);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            }
            _methods[key] = m;
            return m;
        }

        // Calls a script's method; what it throws is printed, as Unity logs it, and the frame goes on.
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (args != null && ps.Length == args.Length)
            {
                for (int i = 0; i < ps.Length; i++)
                {
                    if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]))
                        args[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
                }
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        static void Report(Exception e)
        {
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive");
                return null;
            }
            var c = new Coroutine { Owner = owner, Name = name };
            c.Stack.Push(routine);
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield.
        static void Step(Coroutine c)
        {
            c.SteppedFrame = _frame;
            c.Operation = null;
            c.ResumeAt = 0;
            while (c.Stack.Count > 0 && !c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); c.Done = true; return; }
                if (!more)
                {
                    c.Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.Stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds) c.ResumeAt = _time + ((WaitForSeconds)y).Seconds;
                else if (y is AsyncOperation) c.Operation = (AsyncOperation)y;
                return;
            }
            c.Done = true;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c != null) c.Done = true;
        }

        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine c in Coroutines)
            {
                if (!c.Owner.gameObject.activeInHierarchy || c.Owner._destroyed) c.Done = true;
            }
        }

        internal static void DoAwake(MonoBehaviour b)
        {
            if (b._awoken) return;
            b._awoken = true;
            Call(b, "Awake");
        }

        static void AwakeObject(GameObject go)
        {
            if (!go.InScene || !go.activeInHierarchy) return;
            foreach (Component c in go._components.ToArray())
            {
                var source = c as AudioSource;
                if (c is MonoBehaviour) DoAwake((MonoBehaviour)c);
                else if (source != null && source.playOnAwake && source.enabled && source.clip != null) source.Play();
            }
        }

        // The object and its descendants that are now active wake, parents first.
        internal static void AwakeTree(GameObject go)
        {
            if (Building) return;
            AwakeObject(go);
            foreach (Transform child in go.transform._children.ToArray()) AwakeTree(child.gameObject);
        }

        static void DestroyNow(Object o)
        {
            var go = o as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
                go.transform.parent = null;
                go._destroyed = true;
                foreach (Component c in go._components) c._destroyed = true;
                Objects.Remove(go);
            }
            else
            {
                o._destroyed = true;
                var c = o as Component;
                if (c != null) c.gameObject._components.Remove(c);
            }
            StopInactiveCoroutines();
        }

        // Forces to velocities, velocities to positions, then the box triggers.
        static void PhysicsStep()
        {
            var colliders = new List<BoxCollider>();
            var bodies = new List<bool>();
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                foreach (Component c in go._components)
                {
                    if (c is Rigidbody) ((Rigidbody)c).Step(FixedStep);
                    else if (c is BoxCollider && ((BoxCollider)c).enabled)
                    {
                        colliders.Add((BoxCollider)c);
                        bodies.Add(go.GetComponent<Rigidbody>() != null);
                    }
                }
            }

            var touching = new HashSet<long>();
            var enter = new List<BoxCollider[]>();
            var byId = new Dictionary<int, BoxCollider>();
            for (int i = 0; i < colliders.Count; i++)
            {
                BoxCollider a = colliders[i];
                byId[a._id] = a;
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider b = colliders[j];
                    // Any overlap where at least one side has a Rigidbody is sent as
                    // OnTriggerEnter, and nothing pushes the boxes apart. Unity sends trigger
                    // messages only when one of the colliders is a trigger and otherwise resolves
                    // the contact as a collision.
                    if ((!bodies[i] && !bodies[j]) || !a.Overlaps(b)) continue;
                    long key = Math.Min(a._id, b._id) * 100000000L + Math.Max(a._id, b._id);
                    touching.Add(key);
                    if (!_touching.Contains(key)) enter.Add(new[] { a, b });
                }
            }
            var exit = new List<BoxCollider[]>();
            foreach (long key in _touching)
            {
                BoxCollider a, b;
                if (!touching.Contains(key) && byId.TryGetValue((int)(key / 100000000L), out a) && byId.TryGetValue((int)(key % 100000000L), out b))
                    exit.Add(new[] { a, b });
            }
            _touching = touching;
            foreach (BoxCollider[] p in enter)
            {
                SendMessage(p[0].gameObject, "OnTriggerEnter", p[1]);
                SendMessage(p[1].gameObject, "OnTriggerEnter", p[0]);
            }
            foreach (BoxCollider[] p in exit)
            {
                SendMessage(p[0].gameObject, "OnTriggerExit", p[1]);
                SendMessage(p[1].gameObject, "OnTriggerExit", p[0]);
            }
        }
    }
}
