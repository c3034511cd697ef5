// Stand-in for the UnityEngine.UI and UnityEngine.SceneManagement namespaces: game files import
// them but use none of their types. Part of a plain engine stand-in that draws nothing.

namespace UnityEngine.UI
{
    /// <summary>
    /// A namespace holds no types of its own; this one makes it exist for the importing files.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// A namespace holds no types of its own; this one makes it exist for the importing files.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
