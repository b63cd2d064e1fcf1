// Stand-in for Unity's serializer as Instantiate and AddComponent use it : field copies with references remapped, default values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static partial class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Unity's serializer stops nesting at ten levels. Here plain serializable classes are
        /// copied and defaulted only to seven levels, and deeper ones are left null.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Assembly stubAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> serializableCache = new Dictionary<Type, bool>();

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component comp)
            {
                source = comp.gameObject;
            }
            if ((object)source == null)
            {
                return CloneAsset(original);
            }
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject clone = CloneTree(source, map, made);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                    ApplySerializerDefaults(pair.Value);
                }
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            Transform st = source.transform;
            if (position.HasValue)
            {
                t.AttachTo(parent);
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent != null && !worldPositionStays)
            {
                t.AttachTo(parent);
            }
            else
            {
                t.AttachTo(parent);
                t.position = st.position;
                t.rotation = st.rotation;
            }
            foreach (GameObject go in made)
            {
                go.sceneHandle = SceneManagement.SceneManager.CreationHandle;
                Engine.Register(go);
                foreach (Component c in go.components)
                {
                    Engine.RegisterComponent(c);
                }
            }
            Engine.RefreshActive(clone);
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var tr = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
            var go = new GameObject(source.name, tr);
            go.activeSelfValue = source.activeSelfValue;
            go.tag = source.tag;
            go.layer = source.layer;
            tr.CopyLocalFrom(source.transform);
            map[source] = go;
            map[source.transform] = tr;
            made.Add(go);
            for (int i = 1; i < source.components.Count; i++)
            {
                Component sc = source.components[i];
                var c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.gameObjectRef = go;
                go.components.Add(c);
                if (sc is Behaviour sb)
                {
                    ((Behaviour)c).enabled = sb.enabled;
                }
                map[sc] = c;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map, made).transform.AttachTo(tr);
            }
            return go;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                ApplySerializerDefaults(copy);
            }
            else
            {
                copy = original.ShallowClone();
                copy.ResetIdentity();
            }
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so)
            {
                ScriptableObject.Raise(so, "Awake");
                ScriptableObject.Raise(so, "OnEnable");
            }
            return copy;
        }

        // Fields the serializer keeps: game types: public or [SerializeField]; stand-in types: all but [NonSerialized].
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
            {
                bool stub = t.Assembly == stubAssembly;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    // [SerializeReference] keeps polymorphic references (abstract and interface types too).
                    bool reference = HasAttribute(f, "SerializeReference");
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || !(reference || IsSerializableType(f.FieldType, 0)))
                    {
                        continue;
                    }
                    if (stub || f.IsPublic || HasAttribute(f, "SerializeField") || reference)
                    {
                        list.Add(f);
                    }
                }
            }
            cached = list.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        private static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);
        }

        private static bool HasAttribute(FieldInfo f, string name)
        {
            foreach (object a in f.GetCustomAttributes(false))
            {
                if (a.GetType().Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || depth > 1)
            {
                return false;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializableType(element, depth + 1);
            }
            // Any struct counts as serializable here. Unity's serializer needs [Serializable] on a
            // custom struct before it keeps its fields.
            if (t.IsValueType)
            {
                return true;
            }
            if (t.IsInterface || t.IsAbstract || t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                return false;
            }
            return IsSerializableClass(t);
        }

        private static bool IsSerializableClass(Type t)
        {
            if (!serializableCache.TryGetValue(t, out bool result))
            {
                result = ComputeSerializableClass(t);
                serializableCache[t] = result;
            }
            return result;
        }

        private static bool ComputeSerializableClass(Type t)
        {
            for (Type b = t; b != null; b = b.BaseType)
            {
                if (b.FullName == "UnityEngine.Events.UnityEventBase")
                {
                    return true;
                }
            }
            Type def = t.IsGenericType ? t.GetGenericTypeDefinition() : t;
            return t.IsDefined(typeof(SerializableAttribute), false) || def.IsDefined(typeof(SerializableAttribute), false);
        }

        // Element type of T[] or List<T>; null for anything else.
        private static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
            {
                return value;
            }
            if (value is Delegate)
            {
                return null;
            }
            if (t.IsArray)
            {
                var src = (Array)value;
                Array arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    arr.SetValue(CopyValue(src.GetValue(i), map, depth), i);
                }
                return arr;
            }
            if (ElementType(t) != null)
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth));
                }
                return list;
            }
            if (t.IsValueType)
            {
                if (t.Assembly == stubAssembly || t.Namespace != null && t.Namespace.StartsWith("System"))
                {
                    return value;
                }
                object boxed = Activator.CreateInstance(t);
                CopyFields(value, boxed, map, depth + 1);
                return boxed;
            }
            if (depth >= MaxDepth || !IsSerializableClass(t))
            {
                return depth >= MaxDepth ? null : value;
            }
            object copy = New(t);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        // A class without a parameterless constructor still gets its field initializers (a
        // non-serialized dictionary is there): its first constructor runs with default arguments.
        private static object New(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            ConstructorInfo[] ctors = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
            if (ctors.Length == 0)
            {
                return FormatterServices.GetUninitializedObject(t);
            }
            ParameterInfo[] parameters = ctors[0].GetParameters();
            object[] args = Array.ConvertAll(parameters, p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null);
            try
            {
                return ctors[0].Invoke(args);
            }
            catch (TargetInvocationException)
            {
                return FormatterServices.GetUninitializedObject(t);
            }
        }

        // What Unity's serializer gives a new script: serialized strings, lists, arrays and [Serializable] classes never null.
        public static void ApplySerializerDefaults(object target)
        {
            ApplyDefaults(target, 0);
        }

        private static void ApplyDefaults(object target, int depth)
        {
            if (target.GetType().Assembly == stubAssembly || depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (ft.IsValueType)
                {
                    bool plain = ft.IsPrimitive || ft.IsEnum || ft.Assembly == stubAssembly || ft.Namespace != null && ft.Namespace.StartsWith("System");
                    if (!plain)
                    {
                        ApplyDefaults(value, depth + 1);
                        f.SetValue(target, value);
                    }
                    continue;
                }
                if (value != null)
                {
                    if (IsSerializableClass(ft) && !(value is Object))
                    {
                        ApplyDefaults(value, depth + 1);
                    }
                    continue;
                }
                if (ft == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (ft.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ElementType(ft) != null)
                {
                    f.SetValue(target, Activator.CreateInstance(ft));
                }
                else if (!typeof(Object).IsAssignableFrom(ft) && IsSerializableClass(ft) && depth < MaxDepth && !HasAttribute(f, "SerializeReference"))
                {
                    object created = New(ft);
                    ApplyDefaults(created, depth + 1);
                    f.SetValue(target, created);
                }
            }
        }

        // Types named by [RequireComponent] on the class or its bases.
        public static List<Type> RequiredComponents(Type type)
        {
            var result = new List<Type>();
            foreach (object a in type.GetCustomAttributes(true))
            {
                if (a.GetType().Name != "RequireComponent")
                {
                    continue;
                }
                foreach (FieldInfo f in a.GetType().GetFields())
                {
                    if (f.FieldType == typeof(Type) && f.GetValue(a) is Type t)
                    {
                        result.Add(t);
                    }
                }
            }
            return result;
        }
    }
}
