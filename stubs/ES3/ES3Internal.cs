// Stand-in for Easy Save 3's ES3Internal namespace : the game names the namespace and uses nothing from it.
namespace ES3Internal
{
    // An empty namespace does not reach the game's assembly; this internal type carries it.
    internal static partial class NamespaceMarker
    {
    }
}
