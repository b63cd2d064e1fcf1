// Stand-in for Unity's ScriptableObject : data assets made in code; Awake/OnEnable on creation.
using System;
using System.Reflection;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.ApplySerializerDefaults(so);
            Raise(so, "Awake");
            Raise(so, "OnEnable");
            return so;
        }

        internal static void Raise(ScriptableObject so, string message)
        {
            MethodInfo m = Messages.FindMethod(so.GetType(), message, 0);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(so, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
