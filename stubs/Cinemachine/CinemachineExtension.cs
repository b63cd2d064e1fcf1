// Stand-in for Cinemachine's CinemachineExtension : a component beside a virtual camera that may change the camera state after each pipeline stage.
using UnityEngine;

namespace Cinemachine
{
    public abstract partial class CinemachineExtension : MonoBehaviour
    {
        protected abstract void PostPipelineStageCallback(
            CinemachineVirtualCameraBase vcam,
            CinemachineCore.Stage stage,
            ref CameraState state,
            float deltaTime);

        internal void InvokePostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            PostPipelineStageCallback(vcam, stage, ref state, deltaTime);
        }
    }
}
