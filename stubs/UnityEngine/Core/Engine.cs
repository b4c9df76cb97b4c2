// Stand-in for the Unity engine's player loop: the scene's root objects, lifecycle messages,
// Invoke, deferred Destroy and the fixed 60-frames-a-second frame; written for this project, not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>The player loop that the start program and the tests drive.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        private class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        /// <summary>Raised once a frame after LateUpdate; the physics stand-in and others hook in here.</summary>
        public static event Action FrameEnded;

        /// <summary>Raised at each fixed step after FixedUpdate.</summary>
        public static event Action FixedStepped;

        public static IReadOnlyList<GameObject> Roots()
        {
            return roots.Where(r => !r.destroyed).ToList();
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static int RootIndex(GameObject go)
        {
            return roots.IndexOf(go);
        }

        /// <summary>Destroys every scene object and resets time and input (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            roots.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            Coroutines.Clear();
            Time.Reset();
            InputState.Reset();
        }

        internal static IEnumerable<Object> FindSceneObjects(Type type, bool includeInactive)
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (Transform t in root.transform.SelfAndDescendants())
                {
                    GameObject go = t.gameObject;
                    if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
                    {
                        continue;
                    }
                    if (type.IsInstanceOfType(go))
                    {
                        yield return go;
                    }
                    foreach (Component c in go.components.ToArray())
                    {
                        if (!c.destroyed && type.IsInstanceOfType(c))
                        {
                            if (!includeInactive && c is Behaviour b && !b.enabled)
                            {
                                continue;
                            }
                            yield return c;
                        }
                    }
                }
            }
        }

        // ---- lifecycle -------------------------------------------------------------------------

        private static bool loadingScene;

        /// <summary>
        /// Creates a scene's objects the way the engine loads a scene: every object and serialized
        /// value is in place before the first Awake runs.
        /// </summary>
        public static void LoadScene(Action build)
        {
            loadingScene = true;
            try
            {
                build();
            }
            finally
            {
                loadingScene = false;
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (root.activeInHierarchy)
                {
                    ActivateTree(root.transform);
                }
            }
        }

        internal static void ComponentAdded(Component component)
        {
            GameObject go = component.gameObject;
            if (go.isAsset)
            {
                return;
            }
            if (component is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            if (go.activeInHierarchy && !loadingScene)
            {
                Activate(component);
            }
        }

        /// <summary>Awake (once) then OnEnable when the component is live.</summary>
        internal static void Activate(Component component)
        {
            if (component.destroyed)
            {
                return;
            }
            if (!component.awakened)
            {
                component.awakened = true;
                if (component is MonoBehaviour mb)
                {
                    Messages.Send(mb, "Awake", null);
                }
            }
            if (component.destroyed || !component.gameObject.activeInHierarchy)
            {
                return;
            }
            if (component is Behaviour b && b.enabled)
            {
                if (b is MonoBehaviour m)
                {
                    Messages.Send(m, "OnEnable", null);
                }
            }
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down a subtree whose active-in-hierarchy state changed.</summary>
        internal static void HierarchyActivationChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.destroyed || loadingScene)
            {
                return;
            }
            bool isActive = go.activeInHierarchy;
            if (wasActive == isActive)
            {
                return;
            }
            if (isActive)
            {
                ActivateTree(go.transform);
            }
            else
            {
                DeactivateTree(go.transform);
            }
        }

        private static void ActivateTree(Transform t)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    Activate(c);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                ActivateTree(child);
            }
        }

        private static void DeactivateTree(Transform t)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf && t.parent != null && !t.parent.gameObject.activeInHierarchy)
            {
                // Already inactive by itself: its components were disabled when it went inactive.
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awakened && mb.enabled && !mb.destroyed)
                {
                    Coroutines.StopAll(mb);
                    Messages.Send(mb, "OnDisable", null);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    DeactivateTree(child);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loadingScene || b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy || !(b is MonoBehaviour mb))
            {
                return;
            }
            if (b.enabled)
            {
                Activate(b);
            }
            else if (mb.awakened)
            {
                Messages.Send(mb, "OnDisable", null);
            }
        }

        private static bool IsLive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awakened && mb.enabled && mb.gameObject != null && mb.gameObject.activeInHierarchy;
        }

        // ---- destroy ---------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.destroyPending && delay <= 0f)
            {
                return;
            }
            if (delay <= 0f)
            {
                obj.destroyPending = true;
            }
            destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, true);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            bool wasActive = go.activeInHierarchy;
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Transform))
                {
                    DestroyComponent(c, false, wasActive);
                }
            }
            Transform t = go.transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.children.Remove(t);
            }
            roots.Remove(go);
            t.destroyed = true;
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool detach, bool? wasActive = null)
        {
            if (c.destroyed)
            {
                return;
            }
            bool active = wasActive ?? (c.gameObject != null && c.gameObject.activeInHierarchy);
            if (c is MonoBehaviour mb && !c.gameObject.isAsset)
            {
                Coroutines.StopAll(mb);
                if (active && mb.awakened && mb.enabled)
                {
                    Messages.Send(mb, "OnDisable", null);
                }
                if (mb.awakened)
                {
                    Messages.Send(mb, "OnDestroy", null);
                }
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            if (detach)
            {
                c.gameObject.RemoveComponent(c);
            }
        }

        private static void ProcessDestroyQueue()
        {
            float now = Time.time;
            List<(Object obj, float time)> due = destroyQueue.Where(d => d.time <= now + 1e-6f).ToList();
            destroyQueue.RemoveAll(d => d.time <= now + 1e-6f);
            foreach ((Object obj, float time) in due)
            {
                DestroyNow(obj);
            }
        }

        // ---- invoke ----------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Any(i => i.target == target && i.method == method);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.target == null)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (entry.time > Time.time + 1e-6f || !IsLive(entry.target))
                {
                    continue;
                }
                if (entry.repeat > 0f)
                {
                    entry.time += entry.repeat;
                }
                else
                {
                    invokes.Remove(entry);
                }
                Messages.Send(entry.target, entry.method, null);
            }
        }

        // ---- the frame -------------------------------------------------------------------------

        /// <summary>Runs one frame: Start, FixedUpdate steps, Update, coroutines, LateUpdate, destroys.</summary>
        public static void Step()
        {
            // Step itself sends only Start, FixedUpdate, Update and LateUpdate to behaviours,
            // unlike Unity's player loop, which also sends OnGUI and rendering messages such as
            // OnPreRender and OnRenderObject each frame.
            Time.BeginFrame();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && IsLive(mb))
                {
                    mb.started = true;
                    Messages.Send(mb, "Start", null);
                }
            }

            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.BeginFixedStep();
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started && IsLive(mb))
                    {
                        Messages.Send(mb, "FixedUpdate", null);
                    }
                }
                FixedStepped?.Invoke();
                Time.EndFixedStep();
            }

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && IsLive(mb))
                {
                    Messages.Send(mb, "Update", null);
                }
            }

            RunInvokes();
            Coroutines.Tick();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && IsLive(mb))
                {
                    Messages.Send(mb, "LateUpdate", null);
                }
            }

            FrameEnded?.Invoke();
            ProcessDestroyQueue();
            InputState.EndFrame();
        }

        /// <summary>Runs whole frames until the given seconds of unscaled time have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }
    }

    /// <summary>Finds and calls the engine's messages (Awake, Update, ...) on a behaviour by name, public or not, inherited or not.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (cache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            cache[key] = found;
            return found;
        }

        /// <summary>Calls the message; an exception is logged as the engine does and the loop goes on.</summary>
        internal static bool Send(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            object[] args = null;
            if (arg != null || m == null)
            {
                MethodInfo withArg = Find(target.GetType(), name, 1);
                if (withArg != null)
                {
                    m = withArg;
                    args = new[] { arg };
                }
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        internal static object Call(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = arg == null ? Find(target.GetType(), name, 0) : Find(target.GetType(), name, 1);
            if (m == null)
            {
                return null;
            }
            return m.Invoke(target, arg == null ? null : new[] { arg });
        }
    }
}
