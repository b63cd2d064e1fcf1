// Stand-in for Unity's legacy Input : keys and the mouse position as the host sets them; a press reads as Down for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        B = 98,
        F = 102,
        G = 103,
        H = 104,
        V = 118
    }

    public partial class Input
    {
        sealed class KeyState
        {
            public bool held;
            public int changeFrame;
            public int seenFrame = -1;
        }

        static readonly Dictionary<KeyCode, KeyState> keys = new Dictionary<KeyCode, KeyState>();

        public static Vector3 mousePosition { get; private set; }

        // Host-only: press (down = true) or release a key.
        public static void SetKey(KeyCode key, bool down)
        {
            if (!keys.TryGetValue(key, out KeyState state))
            {
                state = new KeyState();
                keys[key] = state;
            }
            if (state.held == down)
            {
                return;
            }
            state.held = down;
            state.changeFrame = Time.frameCount;
            state.seenFrame = -1;
        }

        // For Engine.Reset: no key held, pointer at the origin.
        internal static void Reset()
        {
            keys.Clear();
            mousePosition = Vector3.zero;
        }

        // Host-only: move the mouse pointer (screen pixels).
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out KeyState s) && s.held;

        public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out KeyState s) && s.held && Fresh(s);

        // A change counts in the first frame that reads it (the one it was made in or the next), until frameCount moves on.
        static bool Fresh(KeyState s)
        {
            int frame = Time.frameCount;
            if (frame > s.changeFrame + 1)
            {
                return false;
            }
            if (s.seenFrame < 0)
            {
                s.seenFrame = frame;
            }
            return s.seenFrame == frame;
        }
    }
}
