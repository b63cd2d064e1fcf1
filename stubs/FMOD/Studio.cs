// Stand-in for FMOD Studio (namespace FMOD.Studio) : events and buses that keep their state (playing, volume, paused) and play no sound.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED    }

    // What an event instance handle points at; copies of the handle share it.
    internal sealed partial class InstanceState
    {
        public EventDescription description;
        public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        public float volume = 1f;
        public ATTRIBUTES_3D attributes;
        public Transform attachedTo;
        public bool released;
    }

    internal sealed partial class BusState
    {
        public string path;
        public float volume = 1f;
        public bool paused;
    }

    public partial struct EventDescription
    {
        internal string path;
        internal GUID id;
    }

    public partial struct EventInstance
    {
        internal InstanceState handle;

        internal EventInstance(InstanceState handle)
        {
            this.handle = handle;
        }

        private bool Live => handle != null && !handle.released;

        public bool isValid() => Live;

        public RESULT start()
        {
            if (!Live)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.state = PLAYBACK_STATE.PLAYING;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!Live)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.state = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        // The handle is invalid from now on. Playing no sound, a released event has nothing left to play, so it ends here.
        public RESULT release()
        {
            if (!Live)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.state = PLAYBACK_STATE.STOPPED;
            handle.released = true;
            FMODUnity.RuntimeManager.Forget(handle);
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (!Live)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.volume = volume;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!Live)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.attributes = attributes;
            return RESULT.OK;
        }
    }

    public partial struct Bus
    {
        internal BusState handle;

        internal Bus(BusState handle)
        {
            this.handle = handle;
        }

        public RESULT setVolume(float volume)
        {
            if (handle == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.volume = volume;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (handle == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle.paused = paused;
            return RESULT.OK;
        }

        // Which events route through which bus is in the banks, which are not here, so every live event stops.
        public RESULT stopAllEvents(STOP_MODE mode)
        {
            if (handle == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            foreach (InstanceState instance in FMODUnity.RuntimeManager.LiveInstances())
            {
                instance.state = PLAYBACK_STATE.STOPPED;
            }
            return RESULT.OK;
        }
    }

    // The Studio system: with no banks, every event that names a GUID is there.
    public partial struct System
    {
        public RESULT getEventByID(GUID id, out EventDescription description)
        {
            description = new EventDescription { id = id };
            return id.IsNull ? RESULT.ERR_EVENT_NOTFOUND : RESULT.OK;
        }
    }
}
