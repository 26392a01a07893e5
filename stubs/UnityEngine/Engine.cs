// Stand-in for the Unity engine (not Unity's code): the player loop on simulated time. It keeps
// the live objects, sends the messages by reflection in Unity's order, runs coroutines, Invoke,
// Destroy and scene loads. Engine itself is stand-in only: the host (Player/, tests) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Length of one rendered frame in seconds of real (unscaled) time.</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Every exception a message, coroutine or Invoke threw, as Unity would log it.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static bool CreatingAsset;
        internal static bool InFixedUpdate;
        internal static int suppressActivation;

        private static readonly List<GameObject> live = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static float fixedAccumulator;
        private static string pendingScene;
        private static AsyncOperation pendingOperation;
        private static readonly List<Action> nextFrame = new List<Action>();
        internal static int frameCount;

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner; public string method; public float next; public float rate;
        }

        internal static void Register(GameObject go) { live.Add(go); }
        /// <summary>Runs <paramref name="action"/> at the start of the next frame.</summary>
        internal static void AtNextFrame(Action action) { nextFrame.Add(action); }
        internal static IEnumerable<GameObject> LiveObjects() { return live.Where(g => !g.destroyed).ToArray(); }

        // ---------------------------------------------------------------- host driver

        /// <summary>Runs frames until <paramref name="seconds"/> of unscaled time have passed.</summary>
        public static void Step(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }

        /// <summary>Runs one frame: the actions queued for it, scene load, Start, FixedUpdate and
        /// physics, Update, Invoke, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, then the
        /// destroys.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.time += Time.frameDelta;

            Action[] queued = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in queued) a();
            AdvanceSceneLoad();
            RunStarts();

            fixedAccumulator += Time.frameDelta;
            // Fixed steps catch up here with no limit per frame; Unity stops catching up at
            // Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                InFixedUpdate = true;
                Time.fixedTime += Time.fixedDeltaTime;
                try
                {
                    SendToAll("FixedUpdate");
                    Physics.Simulate();
                }
                finally { InFixedUpdate = false; }
            }

            SendToAll("Update");
            RunInvokes();
            RunCoroutines(false);
            SendToAll("LateUpdate");
            // OnGUI is called once per frame here; Unity calls it several times a frame, at least
            // once for layout and once for repaint.
            SendToAll("OnGUI");
            RunCoroutines(true);

            foreach (var t in timedDestroy.Where(t => t.Key <= Time.time).ToArray())
            {
                timedDestroy.Remove(t);
                pendingDestroy.Add(t.Value);
            }
            foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        /// <summary>Destroys every object, stops all coroutines and invokes and puts time,
        /// input and the loaded assets back to their start values (tests start from here).</summary>
        public static void Reset()
        {
            foreach (GameObject go in live.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            live.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); timedDestroy.Clear(); nextFrame.Clear();
            Exceptions.Clear();
            fixedAccumulator = 0f; pendingScene = null; pendingOperation = null; frameCount = 0;
            Time.ResetAll();
            Input.ResetAll();
            Resources.ClearCache();
            Physics.ResetAll();
            Application.ResetAll();
            // Every Reset seeds Random with the fixed 1234, so runs repeat the same random
            // numbers; Unity seeds it differently at each start.
            Random.InitState(1234);
        }

        // ---------------------------------------------------------------- messages

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the named method on the behaviour if it has one; an exception is logged
        /// and does not stop the caller, as in Unity.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Here any message method that returns an IEnumerator is started as a coroutine,
                // Update included; Unity accepts only some messages, such as Start, as coroutines.
                if (r is IEnumerator e && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
            return true;
        }

        internal static void LogException(Exception ex)
        {
            Exceptions.Add(ex);
            Debug.LogException(ex);
        }

        private static IEnumerable<MonoBehaviour> RunningBehaviours()
        {
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled) yield return mb;
            }
        }

        private static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in RunningBehaviours())
                if (mb.startCalled && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, message);
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var pending = RunningBehaviours().Where(mb => !mb.startCalled).ToList();
                if (pending.Count == 0) return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.startCalled || mb.destroyed || !mb.isActiveAndEnabled) continue;
                    mb.startCalled = true;
                    Call(mb, "Start");
                }
            }
        }

        /// <summary>Awake (once) and OnEnable for a component that has just come alive.</summary>
        internal static void Awaken(Component c)
        {
            if (c.destroyed || suppressActivation > 0) return;
            if (c is MonoBehaviour mb && !mb.awakeCalled)
            {
                mb.awakeCalled = true;
                Call(mb, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.onEnableSent && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                b.onEnableSent = true;
                if (b is MonoBehaviour m) Call(m, "OnEnable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Awaken(b);
            else if (b.onEnableSent)
            {
                b.onEnableSent = false;
                if (b is MonoBehaviour m) Call(m, "OnDisable");
            }
        }

        internal static HashSet<GameObject> ActiveSnapshot(GameObject go)
        {
            return new HashSet<GameObject>(go.transform.AllInHierarchy().Select(t => t.gameObject).Where(g => g.activeInHierarchy));
        }

        /// <summary>Sends Awake/OnEnable to what became active and OnDisable to what did not stay
        /// active below <paramref name="go"/>; coroutines stop on objects that went inactive.</summary>
        internal static void ApplyActivation(GameObject go, HashSet<GameObject> before)
        {
            if (suppressActivation > 0) return;
            foreach (Transform t in go.transform.AllInHierarchy())
            {
                GameObject g = t.gameObject;
                bool was = before.Contains(g), now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (now) Awaken(c);
                    else
                    {
                        if (c is Behaviour b && b.onEnableSent)
                        {
                            b.onEnableSent = false;
                            if (b is MonoBehaviour m) Call(m, "OnDisable");
                        }
                        if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
                    }
                }
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!obj) return;
            if (delay > 0f) timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var all = go.transform.AllInHierarchy().Select(t => t.gameObject).ToList();
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b && b.onEnableSent && g.activeInHierarchy)
                        {
                            b.onEnableSent = false;
                            if (b is MonoBehaviour m) Call(m, "OnDisable");
                        }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray()) EndComponent(c);
                    g.destroyed = true;
                    live.Remove(g);
                }
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                if (c is Behaviour b && b.onEnableSent)
                {
                    b.onEnableSent = false;
                    if (b is MonoBehaviour m) Call(m, "OnDisable");
                }
                EndComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void EndComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
                invokes.RemoveAll(i => i.owner == (object)mb);
                if (mb.awakeCalled) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            StepCoroutine(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        private static void StepCoroutine(Coroutine co)
        {
            co.lastStep = frameCount;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); break; }
                if (!moved) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeTime;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            // Anything else yielded, null and WaitForFixedUpdate included, resumes in the next
            // frame's coroutine pass after Update. Unity resumes a WaitForFixedUpdate after the
            // next FixedUpdate instead.
            return co.lastStep < frameCount;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) StepCoroutine(co);
            }
        }

        // ---------------------------------------------------------------- invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, next = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.OrderBy(i => i.next).ToArray())
            {
                int guard = 0;
                while (invokes.Contains(e) && e.next <= Time.time && guard++ < 100)
                {
                    if (e.owner.destroyed) { invokes.Remove(e); break; }
                    if (e.rate > 0f) e.next += e.rate; else invokes.Remove(e);
                    Call(e.owner, e.method);
                }
            }
        }

        // ---------------------------------------------------------------- scenes

        internal static AsyncOperation RequestScene(string name, bool async)
        {
            pendingScene = name;
            pendingOperation = new AsyncOperation { framesLeft = async ? 3 : 0 };
            return pendingOperation;
        }

        private static void AdvanceSceneLoad()
        {
            if (pendingScene == null) return;
            AsyncOperation op = pendingOperation;
            if (op.framesLeft > 0)
            {
                op.framesLeft--;
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                return;
            }
            string name = pendingScene;
            pendingScene = null; pendingOperation = null;
            foreach (GameObject go in live.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Application.loadedLevelName = name;
            Time.timeSinceLevelLoadStart = Time.time;
            // A scene here is a Resources prefab under Scenes/, whose top-level children are
            // instantiated as root objects with their names kept; when the prefab is missing, the
            // scene is empty. Unity loads a built scene instead.
            GameObject scene = Resources.LoadView("Scenes/" + name);
            if (scene != null)
                foreach (Transform root in scene.transform.children.ToArray()) Object.Instantiate(root.gameObject).name = root.name;
            op.progress = 1f;
            op.isDone = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeTime;
        internal int lastStep;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int framesLeft;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        /// <summary>
        /// This field is never read: the stub puts the scene in once its countdown ends, while in
        /// Unity false holds the load at progress 0.9.
        /// </summary>
        public bool allowSceneActivation = true;
        public int priority;
    }
}
