// Stand-in for Unity's LayerMask : a bit mask of layers that converts to and from int.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        public int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }
}
