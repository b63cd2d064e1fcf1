// Stand-in for EasyTextEffects' TextEffect : plain, a text effect component that animates nothing.
using UnityEngine;

namespace EasyTextEffects
{
    public partial class TextEffect : MonoBehaviour
    {
        // Starts the effects marked manual; nothing is drawn here.
        public void StartManualEffects()
        {
        }
    }
}
