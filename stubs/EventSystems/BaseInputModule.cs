// Stand-in for Unity's BaseInputModule : the component beside the EventSystem that turns input into UI events.
namespace UnityEngine.EventSystems
{
    public abstract partial class BaseInputModule : UIBehaviour
    {
        public EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        // Called once a frame by the current EventSystem.
        public virtual void Process()
        {
        }
    }
}
