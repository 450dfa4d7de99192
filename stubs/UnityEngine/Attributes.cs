// Stand-in for the Unity engine (engine not available here): editor attributes (no effect here) and ScriptableObject.
using System;

namespace UnityEngine
{
    /// <summary>Marks a private field that Instantiate copies (see Cloner).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    /// <summary>Marks a static method that Unity calls as the app loads; nothing calls it here.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        /// <summary>
        /// The load type is dropped, whereas Unity keeps it as loadType.
        /// </summary>
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }

    public enum RuntimeInitializeLoadType { BeforeSceneLoad }

    public class ScriptableObject : Object
    {
    }
}
