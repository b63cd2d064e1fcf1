// Stand-in for Unity's Tilemaps : the game names the namespace and uses nothing from it.
namespace UnityEngine.Tilemaps
{
    // An empty namespace does not reach the game's assembly; this internal type carries it.
    internal static partial class NamespaceMarker
    {
    }
}
