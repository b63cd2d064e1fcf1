// Stand-in for Cinemachine's CinemachineVirtualCameraBase : priority and the list of live virtual cameras, the highest priority one drives the brains.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public abstract partial class CinemachineVirtualCameraBase : MonoBehaviour
    {
        // Enabled virtual cameras, in the order they were enabled.
        static readonly List<CinemachineVirtualCameraBase> active = new List<CinemachineVirtualCameraBase>();

        public int m_Priority = 10;

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        // Highest priority wins; among equals, the one enabled last.
        public bool IsLive
        {
            get
            {
                CinemachineVirtualCameraBase live = null;
                foreach (var vcam in active)
                {
                    if (vcam != null && (live == null || vcam.m_Priority >= live.m_Priority)) live = vcam;
                }
                return live == this;
            }
        }

        protected virtual void OnEnable()
        {
            active.Remove(this);
            active.Add(this);
        }

        protected virtual void OnDisable()
        {
            active.Remove(this);
        }
    }
}
