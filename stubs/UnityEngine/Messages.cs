// Stand-in for Unity's message dispatch : finds Awake/Start/Update/... by name (any visibility, base types too), cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    internal sealed partial class TypeMessages
    {
        public Func<object, object> Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnDestroy, OnApplicationQuit;
    }

    internal static partial class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, TypeMessages> byType = new Dictionary<Type, TypeMessages>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> byName = new Dictionary<(Type, string), MethodInfo[]>();

        public static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        public static TypeMessages For(Type type)
        {
            if (!byType.TryGetValue(type, out TypeMessages set))
            {
                set = new TypeMessages
                {
                    Awake = Compile(type, "Awake"),
                    OnEnable = Compile(type, "OnEnable"),
                    OnDisable = Compile(type, "OnDisable"),
                    Start = Compile(type, "Start"),
                    Update = Compile(type, "Update"),
                    LateUpdate = Compile(type, "LateUpdate"),
                    FixedUpdate = Compile(type, "FixedUpdate"),
                    OnDestroy = Compile(type, "OnDestroy"),
                    OnApplicationQuit = Compile(type, "OnApplicationQuit")
                };
                byType[type] = set;
            }
            return set;
        }

        private static Func<object, object> Compile(Type type, string name)
        {
            MethodInfo m = FindMethod(type, name, 0);
            if (m == null)
            {
                return null;
            }
            ParameterExpression p = Expression.Parameter(typeof(object), "target");
            Expression call = Expression.Call(Expression.Convert(p, m.DeclaringType), m);
            Expression body = m.ReturnType == typeof(void)
                ? (Expression)Expression.Block(call, Expression.Constant(null))
                : Expression.Convert(call, typeof(object));
            return Expression.Lambda<Func<object, object>>(body, p).Compile();
        }

        // Calls a message; an IEnumerator result runs as a coroutine (Start). Exceptions are logged.
        public static void Call(Component target, Func<object, object> message)
        {
            if (message == null)
            {
                return;
            }
            try
            {
                object result = message(target);
                // Any message that returns an IEnumerator is started as a coroutine here, whereas
                // Unity allows this only for some messages such as Start and reports an error for
                // others such as Awake or Update.
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Sends a named message with optional argument to every MonoBehaviour of a GameObject
        // (disabled ones too, as Unity does for physics messages); a method may omit the parameter.
        public static void Send(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !c)
                {
                    continue;
                }
                MethodInfo[] methods = Lookup(c.GetType(), name);
                try
                {
                    object result = null;
                    if (methods[1] != null && arg != null && methods[1].GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                    {
                        result = methods[1].Invoke(c, new[] { arg });
                    }
                    else if (methods[0] != null)
                    {
                        result = methods[0].Invoke(c, null);
                    }
                    if (result is IEnumerator routine && mb.gameObject.activeInHierarchy)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        private static MethodInfo[] Lookup(Type type, string name)
        {
            if (!byName.TryGetValue((type, name), out MethodInfo[] found))
            {
                found = new[] { FindMethod(type, name, 0), FindMethod(type, name, 1) };
                byName[(type, name)] = found;
            }
            return found;
        }
    }
}
