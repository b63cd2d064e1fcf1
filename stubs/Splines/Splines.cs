// Stand-in for Unity's Splines package : the game names the namespace and uses nothing from it.
namespace UnityEngine.Splines
{
    // An empty namespace does not reach the game's assembly; this internal type carries it.
    internal static partial class NamespaceMarker
    {
    }
}
