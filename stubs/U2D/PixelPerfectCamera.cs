// Stand-in for Unity's 2D PixelPerfectCamera : plain, keeps its pixels per unit and reference resolution.
namespace UnityEngine.U2D
{
    public partial class PixelPerfectCamera : MonoBehaviour
    {
        public int assetsPPU = 100;
        public int refResolutionX = 320;
        public int refResolutionY = 180;
    }
}
