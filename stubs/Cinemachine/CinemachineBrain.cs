// Stand-in for Cinemachine's CinemachineBrain : sits on the camera, which the live virtual camera moves; keeps m_IgnoreTimeScale (virtual cameras then step in unscaled time).
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public partial class CinemachineBrain : MonoBehaviour
    {
        static readonly List<CinemachineBrain> active = new List<CinemachineBrain>();

        public bool m_IgnoreTimeScale;

        internal static bool IgnoringTimeScale
        {
            get
            {
                foreach (var brain in active)
                {
                    if (brain != null && brain.m_IgnoreTimeScale) return true;
                }
                return false;
            }
        }

        internal static void MoveCameras(Vector3 position)
        {
            foreach (var brain in active)
            {
                if (brain != null) brain.transform.position = position;
            }
        }

        void OnEnable()
        {
            active.Add(this);
        }

        void OnDisable()
        {
            active.Remove(this);
        }
    }
}
