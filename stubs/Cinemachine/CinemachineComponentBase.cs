// Stand-in for Cinemachine's pipeline components (CinemachineComponentBase, CinemachineBasicMultiChannelPerlin) : plain, they keep the values set on them and shake nothing.
using UnityEngine;

namespace Cinemachine
{
    public abstract partial class CinemachineComponentBase : MonoBehaviour
    {
    }

    public partial class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
    }
}
