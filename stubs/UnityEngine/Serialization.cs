// Stand-in for Unity's UnityEngine.Serialization and UnityEngine.Assertions namespaces : the scripts name them in using lines; the attribute and the check are the real ones' plain form.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class FormerlySerializedAsAttribute : Attribute
    {
        public string oldName { get; }

        public FormerlySerializedAsAttribute(string oldName)
        {
            this.oldName = oldName;
        }
    }
}

namespace UnityEngine.Assertions
{
    public static partial class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
            {
                Debug.LogError("Assertion failed. " + (message ?? string.Empty));
            }
        }
    }
}
