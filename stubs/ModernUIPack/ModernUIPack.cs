// Stand-in for Modern UI Pack : the game names the namespace and uses nothing from it.
namespace Michsky.MUIP
{
    // An empty namespace does not reach the game's assembly; this internal type carries it.
    internal static partial class NamespaceMarker
    {
    }
}
