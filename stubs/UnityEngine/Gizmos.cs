// Stand-in for Unity's Gizmos : editor scene-view drawing; nothing is drawn here, the colour is kept.
namespace UnityEngine
{
    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
