// Stand-in for Cinemachine's CinemachineCore and CameraState : the pipeline stage names and the state a virtual camera computes each frame.
using UnityEngine;

namespace Cinemachine
{
    public sealed partial class CinemachineCore
    {
        public enum Stage
        {
            Body,
            Aim,
            Noise,
            Finalize
        }
    }

    public partial struct CameraState
    {
        public Vector3 RawPosition;
        public Vector3 PositionCorrection;

        public Vector3 CorrectedPosition
        {
            get { return RawPosition + PositionCorrection; }
        }
    }
}
