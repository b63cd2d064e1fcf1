// Stand-in for FMOD's core types (namespace FMOD) : result codes, GUIDs and 3D attributes, kept as plain values.
using System;

namespace FMOD
{
    public enum RESULT
    {
        /// <summary>
        /// Here the three codes take the values 0, 1 and 2, while FMOD's RESULT has many more
        /// codes, so only OK keeps FMOD's number.
        /// </summary>
        OK,
        ERR_INVALID_HANDLE,
        ERR_EVENT_NOTFOUND
    }

    [Serializable]
    public partial struct GUID : IEquatable<GUID>
    {
        public int Data1;
        public int Data2;
        public int Data3;
        public int Data4;

        public bool IsNull => Data1 == 0 && Data2 == 0 && Data3 == 0 && Data4 == 0;

        public bool Equals(GUID other)
        {
            return Data1 == other.Data1 && Data2 == other.Data2 && Data3 == other.Data3 && Data4 == other.Data4;
        }

        public override bool Equals(object obj) => obj is GUID other && Equals(other);
        public override int GetHashCode() => Data1 ^ Data2 ^ Data3 ^ Data4;
    }

    public partial struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public partial struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR forward;
        public VECTOR up;
    }
}
