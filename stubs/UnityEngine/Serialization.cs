// Stand-in for Unity's UnityEngine.Serialization and UnityEngine.Assertions namespaces : the game names them in using lines and uses nothing from them.
namespace UnityEngine.Serialization
{
    // An empty namespace does not reach the game's assembly; this internal type carries it.
    internal static partial class NamespaceMarker
    {
    }
}

namespace UnityEngine.Assertions
{
    // An empty namespace does not reach the game's assembly; this internal type carries it.
    internal static partial class NamespaceMarker
    {
    }
}
