// Stand-in for Unity's post-processing PostProcessVolume : plain, keeps its blend weight and draws nothing.
namespace UnityEngine.Rendering.PostProcessing
{
    public partial class PostProcessVolume : MonoBehaviour
    {
        public float weight = 1f;
    }
}
