// Stand-in for Cinemachine's CinemachineVirtualCamera : each LateUpdate runs the Body/Aim/Noise/Finalize stages through its extensions, moves itself to the result and, when live, its brains' cameras.
using UnityEngine;

namespace Cinemachine
{
    public partial class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_Follow;

        public CameraState State { get; private set; }

        // Pipeline components (noise, ...) live on this object or its children.
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>();
        }

        protected virtual void LateUpdate()
        {
            float deltaTime = CinemachineBrain.IgnoringTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            var state = new CameraState();
            Vector3 position = transform.position;
            if (m_Follow != null)
            {
                // Follows the target in the plane, keeping the camera's depth.
                position = new Vector3(m_Follow.position.x, m_Follow.position.y, position.z);
            }
            state.RawPosition = position;

            CinemachineExtension[] extensions = GetComponents<CinemachineExtension>();
            RunStage(extensions, CinemachineCore.Stage.Body, ref state, deltaTime);
            RunStage(extensions, CinemachineCore.Stage.Aim, ref state, deltaTime);
            RunStage(extensions, CinemachineCore.Stage.Noise, ref state, deltaTime);
            RunStage(extensions, CinemachineCore.Stage.Finalize, ref state, deltaTime);

            State = state;
            transform.position = state.CorrectedPosition;
            if (IsLive)
            {
                CinemachineBrain.MoveCameras(transform.position);
            }
        }

        void RunStage(CinemachineExtension[] extensions, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            foreach (var extension in extensions)
            {
                if (extension != null && extension.enabled)
                {
                    extension.InvokePostPipelineStageCallback(this, stage, ref state, deltaTime);
                }
            }
        }
    }
}
