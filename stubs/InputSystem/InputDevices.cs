// Stand-in for the Input System's devices : the keyboards, mice and gamepads the host plugs in with InputSystem.AddDevice.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public partial class InputDevice
    {
        public string name { get; internal set; }
        public string layout { get; internal set; }
        public int deviceId { get; internal set; }
    }

    public partial class Gamepad : InputDevice
    {
        internal static readonly List<Gamepad> s_All = new List<Gamepad>();

        public static Gamepad current { get; internal set; }
        public static IReadOnlyList<Gamepad> all => s_All;
    }

    public partial class Keyboard : InputDevice
    {
        public static Keyboard current { get; internal set; }
    }

    public partial class Mouse : InputDevice
    {
        public static Mouse current { get; internal set; }
    }

    public static partial class InputSystem
    {
        private static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        private static int s_NextDeviceId = 1;

        public static IReadOnlyList<InputDevice> devices => s_Devices;

        // Host: plugs in a device. Names follow Unity's: the layout, then "Gamepad1", "Gamepad2" for further ones.
        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            InputSystemRunner.Ensure();
            string layout = typeof(TDevice).Name;
            string baseName = name ?? layout;
            string unique = baseName;
            for (int i = 1; s_Devices.Exists(d => d.name == unique); i++)
            {
                unique = baseName + i;
            }
            var device = new TDevice { name = unique, layout = layout, deviceId = s_NextDeviceId++ };
            s_Devices.Add(device);
            if (device is Gamepad gamepad)
            {
                Gamepad.s_All.Add(gamepad);
                Gamepad.current = gamepad;
            }
            else if (device is Keyboard keyboard)
            {
                Keyboard.current = keyboard;
            }
            else if (device is Mouse mouse)
            {
                Mouse.current = mouse;
            }
            return device;
        }

        /// <summary>
        /// Devices leave only all at once here, when the runner object is destroyed; in Unity they
        /// are not tied to any object and leave one by one through InputSystem.RemoveDevice.
        /// </summary>
        internal static void Clear()
        {
            s_Devices.Clear();
            Gamepad.s_All.Clear();
            Gamepad.current = null;
            Keyboard.current = null;
            Mouse.current = null;
            // Ids restart at 1, so a device added after a clear can repeat an earlier deviceId;
            // Unity does not reuse device ids while it runs.
            s_NextDeviceId = 1;
        }
    }

    // The Input System's hidden object kept across scenes; Engine.Reset destroys it, which unplugs every device.
    internal sealed partial class InputSystemRunner : MonoBehaviour
    {
        private static InputSystemRunner s_Instance;

        internal static void Ensure()
        {
            if (s_Instance == null)
            {
                var go = new GameObject("[InputSystem]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<InputSystemRunner>();
            }
        }

        private void OnDestroy()
        {
            if (s_Instance == this)
            {
                s_Instance = null;
                InputSystem.Clear();
            }
        }
    }
}
