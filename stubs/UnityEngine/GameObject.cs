// Stand-in for the Unity engine (engine not available here): GameObject with its Transform, tag, layer,
// active state and components, registered with the player loop (UnityEngine.PlayerLoop.Runner).
using System;
using System.Collections.Generic;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a game object's components in a list with its Transform first, and registers the
    /// object and each attached component with Runner. Component lookups skip destroyed components,
    /// and the children search walks Transform._children depth-first, pruning inactive branches
    /// unless told not to. Activity comes from the parent chain, and SetActive hands Runner the
    /// hierarchy state from before the change.
    /// </summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _asset;
        bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Runner.GameObjects.Add(this);
            Attach(new Transform());
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform => (Transform)_components[0];
        /// <summary>
        /// Any string is accepted here, whereas Unity rejects a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>True for prefabs (see Runner.MakePrefab) and everything under them: not part of the scene.</summary>
        internal bool IsAsset => transform.root.gameObject._asset;

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Runner.ActiveChanged(this, was);
        }

        internal Component Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            Runner.Components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type, true));
            Runner.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in _components)
                if (!c._destroyed && c is T t)
                    found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t._children)
                Collect(child, includeInactive, found);
        }

        /// <summary>Active scene object by name, or by path "a/b/c" (a leading "/" starts at a root object).</summary>
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Runner.GameObjects.ToArray())
            {
                if (go._destroyed || go.IsAsset || !go.activeInHierarchy || go.name != parts[0] || (fromRoot && go.transform.parent != null))
                    continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }
    }
}
