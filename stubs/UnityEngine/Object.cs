// Stand-in for the Unity engine (engine not available here): UnityEngine.Object with Unity's null semantics
// (a destroyed object compares equal to null and converts to false), Instantiate, Destroy and FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        [NonSerialized] int _id = System.Threading.Interlocked.Increment(ref _nextId);
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static bool operator ==(Object x, Object y) => IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;
        public override int GetHashCode() => _id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Copy of an asset (texture, material, ...); components and game objects are cloned by <see cref="Instantiate{T}(T)"/>.</summary>
        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy._id = System.Threading.Interlocked.Increment(ref _nextId);
            copy._destroyed = false;
            copy.name = name + "(Clone)";
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, position, rotation);

        /// <summary>Destroys at the end of the current frame, or at once when called outside a frame.</summary>
        public static void Destroy(Object obj) => Runner.Destroy(obj, Runner.InFrame);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);

        public static Object FindObjectOfType(Type type, bool includeInactive = false)
        {
            foreach (Component c in Runner.Components)
                if (type.IsInstanceOfType(c) && !c._destroyed && !c.gameObject.IsAsset && (includeInactive || c.gameObject.activeInHierarchy))
                    return c;
            return null;
        }
    }

    /// <summary>Reference equality for dictionaries keyed by engine objects (Object overrides Equals).</summary>
    internal sealed class RefComparer : IEqualityComparer<object>
    {
        public static readonly RefComparer Instance = new RefComparer();
        public new bool Equals(object x, object y) => ReferenceEquals(x, y);
        public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
    }
}
