// Stand-in for the Unity engine (engine not available here): the player loop. The start (player/) and tests
// build objects in code and drive frames here; Unity's own player does this work in the real engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Noesis")]

namespace UnityEngine.PlayerLoop
{
    /// <summary>
    /// How to use: build scene objects between <see cref="BeginLoad"/> and <see cref="EndLoad"/> (Awake and
    /// OnEnable then run for all active objects, as at scene load; outside such a block AddComponent,
    /// SetActive(true) and Instantiate call them at once, as Unity does). Mark prefab roots with
    /// <see cref="MakePrefab"/> before adding components under them. Call <see cref="Frame"/> once per frame.
    /// </summary>
    public static class Runner
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        /// <summary>Engine parts that advance with time (video, audio); called once per frame before Update.</summary>
        internal static readonly List<Action> Tickers = new List<Action>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly Dictionary<Type, MethodInfo>[] _methods = new Dictionary<Type, MethodInfo>[7];
        static readonly string[] _names = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" };
        static int _loading;

        internal static bool InFrame { get; private set; }
        /// <summary>Counts the phases of all frames (coroutines waiting for the end of frame compare against it).</summary>
        internal static int Phase { get; private set; }

        public static void BeginLoad() => _loading++;

        public static void EndLoad()
        {
            if (_loading > 0 && --_loading == 0)
                foreach (GameObject go in GameObjects.ToArray())
                    if (go.transform.parent == null)
                        Awaken(go);
        }

        /// <summary>Marks a prefab root: it and everything under it stay out of the scene (no Awake/Update,
        /// not found by Find); Instantiate makes live scene copies of it.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root._asset = true;
            return root;
        }

        /// <summary>One frame: Time advances by deltaTime; Start, Update, coroutines, LateUpdate,
        /// end-of-frame coroutines, then pending Destroy calls; the per-frame Input state is cleared.</summary>
        public static void Frame(float deltaTime)
        {
            InFrame = true;
            try
            {
                Time.frameCount++;
                Time.deltaTime = deltaTime;
                Time.time += deltaTime;
                Phase++;
                MonoBehaviour[] live = Live(); //scripts added later in the frame start (and update) next frame
                foreach (MonoBehaviour mb in live)
                    if (mb._awoken && !mb._started && mb.isActiveAndEnabled && !mb._destroyed)
                    {
                        mb._started = true;
                        if (Call(mb, 2) is System.Collections.IEnumerator routine)
                            mb.StartCoroutine(routine);
                    }
                foreach (Action tick in Tickers.ToArray())
                    Guard(tick);
                RunUpdate(live, 3);
                StepCoroutines(false);
                Phase++;
                RunUpdate(live, 4);
                Phase++;
                StepCoroutines(true);
            }
            finally
            {
                InFrame = false;
                foreach (Object o in _destroyQueue.ToArray())
                    Destroy(o, false);
                _destroyQueue.Clear();
                Input.EndFrame();
            }
        }

        /// <summary>Destroys every scene object and prefab (for tests that need a fresh scene).</summary>
        public static void Clear()
        {
            foreach (GameObject go in GameObjects.ToArray())
                if (go.transform.parent == null)
                    Destroy(go, false);
            Coroutines.Clear();
            Tickers.Clear();
            _destroyQueue.Clear();
        }

        /// <summary>Unity's Script Execution Order (a project setting, set by the start): scripts with a lower
        /// number get Awake, Start and the updates before others; scripts not listed have 0.</summary>
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        static int Order(MonoBehaviour mb) => ExecutionOrder.TryGetValue(mb.GetType(), out int order) ? order : 0;

        static MonoBehaviour[] Live() => Components.OfType<MonoBehaviour>().OrderBy(Order).ToArray();

        static void RunUpdate(MonoBehaviour[] live, int method)
        {
            foreach (MonoBehaviour mb in live)
                if (mb._started && mb.isActiveAndEnabled && !mb._destroyed)
                    Call(mb, method);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in Coroutines.ToArray())
                if (co.Ready(endOfFrame))
                    co.Resume();
            Coroutines.RemoveAll(c => c.Done || c.Owner == null);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Calls a lifecycle method if the script declares it; exceptions are logged, as Unity does.</summary>
        static object Call(MonoBehaviour mb, int method)
        {
            Dictionary<Type, MethodInfo> cache = _methods[method] ?? (_methods[method] = new Dictionary<Type, MethodInfo>());
            Type type = mb.GetType();
            if (!cache.TryGetValue(type, out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(_names[method], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                cache[type] = m;
            }
            if (m == null)
                return null;
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go, bool activeOnly)
        {
            if (activeOnly && !go.activeSelf)
                yield break;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb && !mb._destroyed)
                    yield return mb;
            foreach (Transform child in go.transform._children.ToArray())
                foreach (MonoBehaviour mb in Behaviours(child.gameObject, activeOnly))
                    yield return mb;
        }

        /// <summary>Awake and OnEnable for the active scripts of a tree that is (now) active in the scene.</summary>
        static void Awaken(GameObject go)
        {
            if (_loading > 0 || go.IsAsset || !go.activeInHierarchy)
                return;
            foreach (MonoBehaviour mb in Behaviours(go, true).ToArray().OrderBy(Order))
            {
                if (mb._destroyed || !mb.gameObject.activeInHierarchy)
                    continue;
                if (!mb._awoken)
                {
                    mb._awoken = true;
                    Call(mb, 0);
                }
                if (!mb._destroyed)
                    Enable(mb);
            }
        }

        static void Enable(MonoBehaviour mb)
        {
            if (!mb.enabled || mb._onEnableCalled)
                return;
            mb._onEnableCalled = true;
            Call(mb, 1);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb._onEnableCalled)
                return;
            mb._onEnableCalled = false;
            Call(mb, 5);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour)
                Awaken(c.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive)
                Awaken(go);
            else if (wasActive && !isActive)
                foreach (MonoBehaviour mb in Behaviours(go, false))
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb._awoken || mb.gameObject == null || !mb.gameObject.activeInHierarchy)
                return;
            if (mb.enabled)
                Enable(mb);
            else
                Disable(mb);
        }

        internal static void Destroy(Object obj, bool deferred)
        {
            if (obj == null)
                return;
            if (deferred)
            {
                _destroyQueue.Add(obj);
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.parent?._children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                    TearDown(mb);
                c._destroyed = true;
                c.gameObject._components.Remove(c);
                Components.Remove(c);
            }
            else if (!(obj is Component))
                obj._destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb && !mb._destroyed)
                    TearDown(mb);
            foreach (Transform child in go.transform._children.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go._components)
            {
                c._destroyed = true;
                Components.Remove(c);
            }
            go._destroyed = true;
            GameObjects.Remove(go);
        }

        /// <summary>OnDisable, OnDestroy (if it awoke) and the end of its coroutines.</summary>
        static void TearDown(MonoBehaviour mb)
        {
            Disable(mb);
            if (mb._awoken)
                Call(mb, 6);
            mb.StopAllCoroutines();
        }
    }
}
