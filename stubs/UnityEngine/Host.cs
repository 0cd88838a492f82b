// Stand-in for the Unity engine's player loop. Host exists only in this stand-in: it plays the
// engine's part for the start (example/) and the tests. Step runs one frame: Start for new
// scripts, the answers of the stand-in plug-ins (server responses), Update, coroutines, Invoke
// calls, then the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Action> later = new List<Action>();
        internal static int frame;
        internal static double time, unscaledTime, levelLoadTime;
        internal static float deltaTime, timeScale = 1f;
        internal static string sceneName = "";

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Invocation
        {
            public readonly MonoBehaviour owner;
            public readonly string methodName;
            public readonly double dueTime;

            public Invocation(MonoBehaviour owner, string methodName, double dueTime)
            {
                this.owner = owner;
                this.methodName = methodName;
                this.dueTime = dueTime;
            }
        }

        public static void Step(float dt)
        {
            frame++;
            unscaledTime += dt;
            // Nothing caps the step here, whereas Unity limits Time.deltaTime to
            // Time.maximumDeltaTime (a third of a second by default).
            deltaTime = dt * timeScale;
            time += deltaTime;

            foreach (var b in Behaviours().Where(b => !b.started).ToList())
            {
                if (!IsRunning(b) || b.started) continue;
                b.started = true;
                SendMessage(b, "Start");
            }
            var due = later.ToList();
            later.Clear();
            foreach (var answer in due)
            {
                try
                {
                    answer();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            // Step sends no LateUpdate or FixedUpdate, which Unity also calls during its frames.
            foreach (var b in Behaviours().ToList())
            {
                if (IsRunning(b)) SendMessage(b, "Update");
            }
            foreach (var c in coroutines.ToList())
            {
                if (coroutines.Contains(c) && c.Ready()) Advance(c);
            }
            foreach (var i in invokes.Where(i => i.dueTime <= time).ToList())
            {
                invokes.Remove(i);
                if (i.owner != null) SendMessage(i.owner, i.methodName);
            }
            foreach (var c in coroutines.Where(c => c.waitingFor is WaitForEndOfFrame).ToList())
            {
                if (coroutines.Contains(c)) Advance(c);
            }
        }

        public static void Run(float seconds)
        {
            double end = unscaledTime + seconds - 1e-6;
            while (unscaledTime < end) Step((float)Math.Min(FrameTime, end + 1e-6 - unscaledTime));
        }

        public static void Reset()
        {
            foreach (var go in objects.Where(go => go.transform.parent == null).ToList()) Object.Destroy(go);
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            later.Clear();
            PlayerPrefs.values.Clear();
            frame = 0;
            time = unscaledTime = levelLoadTime = 0;
            deltaTime = 0;
            timeScale = 1f;
            sceneName = "";
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>());
        }

        private static bool IsRunning(MonoBehaviour b)
        {
            return b != null && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            }
            return methods[(type, name)] = found;
        }

        // Calls a message method found by name, private ones included, as the engine does. An
        // exception is printed and the frame goes on.
        internal static void SendMessage(MonoBehaviour target, string name)
        {
            var method = FindMethod(target.GetType(), name);
            if (method == null || method.GetParameters().Length != 0) return;
            try
            {
                var result = method.Invoke(target, null);
                if (result is IEnumerator routine) StartCoroutine(target, routine, name);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            try
            {
                while (c.stack.Count > 0)
                {
                    var top = c.stack.Peek();
                    if (!top.MoveNext())
                    {
                        c.stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        c.stack.Push(nested);
                        continue;
                    }
                    c.Wait(top.Current);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            c.done = true;
            coroutines.Remove(c);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int waitFrame;
        internal double resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Wait(object instruction)
        {
            waitingFor = instruction;
            waitFrame = Host.frame;
            if (instruction is WaitForSeconds seconds) resumeTime = Host.time + seconds.seconds;
        }

        internal bool Ready()
        {
            if (waitingFor is WaitForEndOfFrame) return false;
            if (waitingFor is WaitForSeconds) return Host.time >= resumeTime - 1e-6;
            if (waitingFor is Coroutine other) return other.done;
            return Host.frame > waitFrame;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        public static float time { get { return (float)Host.time; } }
        public static float deltaTime { get { return Host.deltaTime; } }
        public static float unscaledTime { get { return (float)Host.unscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(Host.time - Host.levelLoadTime); } }
        public static float timeScale { get { return Host.timeScale; } set { Host.timeScale = value; } }
    }
}
