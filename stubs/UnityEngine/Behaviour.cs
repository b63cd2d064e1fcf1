// Stand-in for Unity's Behaviour : a component that can be enabled or disabled (raises OnEnable/OnDisable).
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (gameObjectRef != null && !destroyed)
                {
                    Engine.Sync(this);
                }
            }
        }

        internal override bool EnabledFlag => enabledValue;

        public bool isActiveAndEnabled => live;
    }
}
