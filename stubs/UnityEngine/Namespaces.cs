// Stand-in for the Unity engine (engine not available here): Unity namespaces that the sources name in
// `using` lines but take nothing from; each needs one type to exist.
namespace UnityEngine.UI { internal static class NamespaceHolder { } }
namespace UnityEngine.EventSystems { internal static class NamespaceHolder { } }
namespace UnityEngine.Events { internal static class NamespaceHolder { } }
namespace UnityEngine.Purchasing.MiniJSON { internal static class NamespaceHolder { } }
