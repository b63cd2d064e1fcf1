// Stand-in for Unity's CanvasScaler : keeps its scaling settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode
        {
            Expand = 1,
            Shrink = 2
        }

        public ScreenMatchMode screenMatchMode { get; set; }
    }
}
