// Stand-in for Cinemachine's CinemachineTargetGroup : a weighted list of targets; each frame the group's transform moves to their weighted centre.
using UnityEngine;

namespace Cinemachine
{
    public partial class CinemachineTargetGroup : MonoBehaviour
    {
        [System.Serializable]
        public partial struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        public void AddMember(Transform t, float weight, float radius)
        {
            foreach (var member in m_Targets)
            {
                if (member.target == t) return;
            }
            var targets = new Target[m_Targets.Length + 1];
            m_Targets.CopyTo(targets, 0);
            targets[m_Targets.Length] = new Target { target = t, weight = weight, radius = radius };
            m_Targets = targets;
        }

        void Update()
        {
            Vector3 sum = Vector3.zero;
            float total = 0f;
            foreach (var member in m_Targets)
            {
                if (member.target == null || member.weight <= 0f) continue;
                sum += member.target.position * member.weight;
                total += member.weight;
            }
            // Moves to the weighted average and keeps its own z. Cinemachine's default GroupCenter
            // mode uses the centre of the targets' bounding box.
            if (total > 0f)
            {
                Vector3 centre = sum / total;
                transform.position = new Vector3(centre.x, centre.y, transform.position.z);
            }
        }
    }
}
