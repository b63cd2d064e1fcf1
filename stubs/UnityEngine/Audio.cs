// Stand-in for Unity's AudioSource : plain, a source keeps its settings and plays nothing.
namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;

        // Nothing is heard, and nothing reads whether it plays.
        public void Play()
        {
        }
    }
}
