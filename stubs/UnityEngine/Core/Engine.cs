// Stand-in for Unity's player loop (no Unity here): the host and tests drive frames; lifecycle calls, coroutines and destroys run as Unity orders them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static int deferLifecycle;
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised once a frame after Updates and coroutines (the tween stand-in advances on it).</summary>
        public static event Action Ticked;
        /// <summary>Raised by Reset so that other stand-ins drop their state.</summary>
        public static event Action Resetting;
        /// <summary>Exceptions thrown by game code during lifecycle calls and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Frame()
        {
            // Each frame advances by exactly one over targetFrameRate (60 when it is 0 or less),
            // not by measured time as in Unity; with 30, for example, deltaTime is 0.0333 times
            // timeScale.
            float fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            Time.unscaledDeltaTime = 1f / fps;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            for (int pass = 0; pass < 10; pass++)
            {
                var pending = behaviours.Where(b => !b.started && b.enableCalled && !b.destroyed).ToList();
                if (pending.Count == 0) break;
                foreach (var b in pending)
                {
                    if (b.started || !b.enableCalled || b.destroyed) continue;
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e && b is MonoBehaviour mb && b.gameObject.activeInHierarchy) StartRoutine(mb, e);
                }
            }
            // Only Update is called each frame; FixedUpdate and LateUpdate, which Unity also
            // calls, are never invoked here.
            foreach (var b in behaviours.ToArray())
                if (b.started && b.enableCalled && !b.destroyed) Call(b, "Update");

            foreach (var co in routines.ToArray())
            {
                if (co.done || co.yieldFrame >= Time.frameCount) continue;
                bool ready = co.waitingOn switch
                {
                    WaitForSeconds _ => Time.time >= co.resumeAt,
                    Coroutine c => c.done,
                    AsyncOperation op => op.isDone,
                    _ => true,
                };
                if (ready) Step(co);
            }
            routines.RemoveAll(c => c.done);
            Ticked?.Invoke();

            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        public static void Run(float seconds)
        {
            float fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            int frames = Math.Max(1, (int)Math.Ceiling(seconds * fps - 1e-4));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Destroys every object and scene and resets time, so that a test starts clean.</summary>
        public static void Reset()
        {
            foreach (var root in SceneManager.AllRoots()) DestroyNow(root);
            SceneManager.Reset();
            behaviours.Clear();
            routines.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
            deferLifecycle = 0;
            Time.timeScale = 1f;
            Time.deltaTime = Time.unscaledDeltaTime = Time.time = Time.unscaledTime = 0;
            Time.frameCount = 0;
            Resetting?.Invoke();
        }

        internal static object Call(object target, string name)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != null && t != typeof(object); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        /// <summary>Logs an exception of game code as Unity's console does, and keeps it for the tests.</summary>
        public static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed || deferLifecycle > 0) return;
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Call(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b.enableCalled) return;
            b.enableCalled = true;
            Call(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (nowActive) Activate(go); else Deactivate(go);
        }

        /// <summary>Awake and OnEnable for a subtree that became active, parent first.</summary>
        internal static void Activate(GameObject go)
        {
            if (deferLifecycle > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Wake(c);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        private static void Deactivate(GameObject go)
        {
            if (deferLifecycle > 0) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) { Disable(b); StopRoutines(b, null); }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (Object.Alive(obj) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    DestroyTree(go);
                    var parent = go.transform.parent;
                    if (parent != null) parent.children.Remove(go.transform); else go.scene?.roots.Remove(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is Behaviour b) { Disable(b); StopRoutines(b, null); }
                    if (c.awoken) Call(c, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    behaviours.Remove(c as Behaviour);
                    break;
                default:
                    Call(obj, "OnDestroy");
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is Behaviour b) { behaviours.Remove(b); StopRoutines(b, null); }
            }
            go.destroyed = true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopRoutines(Behaviour owner, IEnumerator routine)
        {
            foreach (var co in routines)
                if (co.owner == (object)owner && (routine == null || co.routine == routine)) co.stopped = co.done = true;
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits on.</summary>
        private static void Step(Coroutine co)
        {
            while (true)
            {
                if (co.stopped || !Object.Alive(co.owner)) { co.done = true; return; }
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    return;
                }
                if (co.stopped) { co.done = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                var current = top.Current;
                co.yieldFrame = Time.frameCount;
                co.waitingOn = current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }
    }
}
