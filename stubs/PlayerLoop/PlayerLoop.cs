// Stand-in for Unity's PlayerLoop namespace : the game names the namespace and uses nothing from it.
namespace UnityEngine.PlayerLoop
{
    // An empty namespace does not reach the game's assembly; this internal type carries it.
    internal static partial class NamespaceMarker
    {
    }
}
