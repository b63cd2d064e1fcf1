// Stand-in for FMOD's Unity integration (namespace FMODUnity) : RuntimeManager hands out events and buses by path; nothing is heard.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public partial struct EventReference
    {
        public FMOD.GUID Guid;
        public string Path;

        public bool IsNull => Guid.IsNull;

        public override string ToString()
        {
            return !string.IsNullOrEmpty(Path) ? Path : IsNull ? "(none)" : "{" + Guid.Data1 + "}";
        }
    }

    // FMOD's hidden object kept across scenes; it holds the buses and live events, so Engine.Reset starts them afresh.
    public partial class RuntimeManager : MonoBehaviour
    {
        private static RuntimeManager s_Instance;

        private readonly Dictionary<string, BusState> m_Buses = new Dictionary<string, BusState>();
        private readonly List<InstanceState> m_Instances = new List<InstanceState>();

        private static RuntimeManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("FMOD.UnityIntegration.RuntimeManager");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<RuntimeManager>();
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// Always a default handle in this stub, while in FMOD it is the Studio system the
        /// integration has initialised.
        /// </summary>
        public static FMOD.Studio.System StudioSystem => default(FMOD.Studio.System);

        // An unset reference gives an invalid instance (its calls answer ERR_INVALID_HANDLE) and a warning.
        public static EventInstance CreateInstance(EventReference eventReference)
        {
            // A missing event gives a warning and an invalid instance here, while FMOD's
            // CreateInstance throws EventNotFoundException and only PlayOneShot catches it and
            // warns.
            if (StudioSystem.getEventByID(eventReference.Guid, out EventDescription description) != RESULT.OK)
            {
                Debug.LogWarning("[FMOD] Event not found: " + eventReference);
                return default(EventInstance);
            }
            description.path = eventReference.Path;
            var state = new InstanceState { description = description };
            Instance.m_Instances.Add(state);
            return new EventInstance(state);
        }

        public static void PlayOneShot(EventReference eventReference, Vector3 position = default(Vector3))
        {
            EventInstance instance = CreateInstance(eventReference);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            instance.start();
            instance.release();
        }

        public static void PlayOneShotAttached(EventReference eventReference, GameObject gameObject)
        {
            EventInstance instance = CreateInstance(eventReference);
            AttachInstanceToGameObject(instance, gameObject.transform, null);
            instance.start();
            instance.release();
        }

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody)
        {
            if (instance.isValid())
            {
                instance.handle.attachedTo = transform;
                instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            }
        }

        // The same path always gives the same bus.
        public static Bus GetBus(string path)
        {
            // Any path gives a bus here, while FMOD's GetBus throws BusNotFoundException for a
            // path that no loaded bank has.
            Dictionary<string, BusState> buses = Instance.m_Buses;
            if (!buses.TryGetValue(path, out BusState state))
            {
                state = new BusState { path = path };
                buses[path] = state;
            }
            return new Bus(state);
        }

        internal static List<InstanceState> LiveInstances()
        {
            return Instance.m_Instances;
        }

        internal static void Forget(InstanceState state)
        {
            if (s_Instance != null)
            {
                s_Instance.m_Instances.Remove(state);
            }
        }
    }

    public static partial class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(Transform transform)
        {
            ATTRIBUTES_3D attributes = To3DAttributes(transform.position);
            attributes.forward = ToFMODVector(transform.rotation * Vector3.forward);
            attributes.up = ToFMODVector(transform.rotation * Vector3.up);
            return attributes;
        }

        public static ATTRIBUTES_3D To3DAttributes(Vector3 position)
        {
            return new ATTRIBUTES_3D
            {
                position = ToFMODVector(position),
                forward = ToFMODVector(Vector3.forward),
                up = ToFMODVector(Vector3.up)
            };
        }

        public static VECTOR ToFMODVector(Vector3 vec)
        {
            return new VECTOR { x = vec.x, y = vec.y, z = vec.z };
        }
    }

    public partial class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;

        // Each copy of the emitter makes its own instance.
        [NonSerialized]
        private EventInstance instance;

        public EventInstance EventInstance => instance;

        // Starts its event on this object, making the instance on first play.
        public void Play()
        {
            if (EventReference.IsNull)
            {
                return;
            }
            if (!instance.isValid())
            {
                instance = RuntimeManager.CreateInstance(EventReference);
                RuntimeManager.AttachInstanceToGameObject(instance, transform, null);
            }
            instance.start();
        }

        private void OnDestroy()
        {
            if (instance.isValid())
            {
                instance.stop(STOP_MODE.IMMEDIATE);
                instance.release();
            }
        }
    }
}
