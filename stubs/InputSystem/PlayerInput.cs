// Stand-in for the Input System's PlayerInput : one local player: its own copy of the actions, paired devices, control scheme, and action callbacks sent to its events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.InputSystem
{
    public partial class PlayerInput : MonoBehaviour
    {
        private static readonly List<PlayerInput> s_All = new List<PlayerInput>();

        // What PlayerInput.Instantiate asks of the next player that comes alive.
        private static int s_InitPlayerIndex = -1;
        private static string s_InitControlScheme;
        private static InputDevice[] s_InitDevices;

        [SerializeField]
        private InputActionAsset m_Actions;
        public string defaultControlScheme;
        public string defaultActionMap;
        /// <summary>
        /// Read nowhere here, so the scheme never changes on its own; in Unity, with a single
        /// player and this false, input from an unpaired device moves the player onto that device.
        /// </summary>
        public bool neverAutoSwitchControlSchemes;

        // Unity's "Invoke Unity Events" behaviour: each action's started/performed/canceled goes to the event of that action.
        public List<ActionEvent> actionEvents = new List<ActionEvent>();
        public ControlsChangedEvent controlsChangedEvent = new ControlsChangedEvent();
        public event Action<InputAction.CallbackContext> onActionTriggered;

        // Live state, not copied by Instantiate.
        private readonly List<InputDevice> m_Devices = new List<InputDevice>();
        [NonSerialized]
        private InputActionAsset m_Hooked;
        [NonSerialized]
        private int m_PlayerIndex = -1;

        public static IReadOnlyList<PlayerInput> all => Live();

        private static List<PlayerInput> Live()
        {
            s_All.RemoveAll(p => p == null);
            return s_All;
        }

        public int playerIndex => m_PlayerIndex;
        [field: NonSerialized]
        public string currentControlScheme { get; private set; }
        public IReadOnlyList<InputDevice> devices => m_Devices;

        public InputActionAsset actions
        {
            get { return m_Actions; }
            set
            {
                if (m_Hooked != null)
                {
                    Unhook();
                    m_Actions = value;
                    Hook();
                }
                else
                {
                    m_Actions = value;
                }
            }
        }

        internal static PlayerInput Instantiate(GameObject prefab, int playerIndex, string controlScheme, InputDevice[] pairWithDevices)
        {
            s_InitPlayerIndex = playerIndex;
            s_InitControlScheme = controlScheme;
            s_InitDevices = pairWithDevices;
            try
            {
                // With no prefab assets here, a template kept inactive stands for the prefab: the joined copy comes alive.
                GameObject clone = Object.Instantiate(prefab);
                clone.SetActive(true);
                return clone.GetComponentInChildren<PlayerInput>();
            }
            finally
            {
                s_InitPlayerIndex = -1;
                s_InitControlScheme = null;
                s_InitDevices = null;
            }
        }

        // Pairs these devices in place of the current ones and tells controlsChangedEvent.
        public void SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            // Any scheme name and any devices are taken unchecked, and pairing only fills this
            // list; Unity looks the scheme up in the actions and limits the player's actions to
            // the paired devices.
            m_Devices.Clear();
            foreach (InputDevice device in devices ?? new InputDevice[0])
            {
                if (device != null && !m_Devices.Contains(device))
                {
                    m_Devices.Add(device);
                }
            }
            currentControlScheme = controlScheme;
            controlsChangedEvent.Invoke(this);
        }

        private void OnEnable()
        {
            // Players after the first get their own copy of a shared asset, so one player's presses stay its own.
            if (m_Actions != null && Live().Exists(p => p != this && p.m_Actions == m_Actions))
            {
                m_Actions = m_Actions.Copy();
            }
            m_PlayerIndex = s_InitPlayerIndex >= 0 ? s_InitPlayerIndex : FreeIndex();
            if (!s_All.Contains(this))
            {
                s_All.Add(this);
            }
            PairDevices(s_InitControlScheme, s_InitDevices);
            Hook();
            PlayerInputManager.instance?.NotifyPlayerJoined(this);
        }

        private void OnDisable()
        {
            Unhook();
            s_All.Remove(this);
            m_Devices.Clear();
            currentControlScheme = null;
            m_PlayerIndex = -1;
            PlayerInputManager.instance?.NotifyPlayerLeft(this);
        }

        private static int FreeIndex()
        {
            int index = 0;
            while (s_All.Exists(p => p != null && p.m_PlayerIndex == index))
            {
                index++;
            }
            return index;
        }

        // Given devices, or else the devices of the scheme asked for (defaultControlScheme first), among those no other player holds:
        // "Keyboard" takes the keyboard and mouse, any other scheme a gamepad (scheme "Gamepad" when none is named).
        private void PairDevices(string scheme, InputDevice[] given)
        {
            if (given != null && given.Length > 0)
            {
                m_Devices.AddRange(given);
                // The scheme name is guessed from the first device alone, a gamepad giving
                // "Gamepad" and anything else "Keyboard"; Unity picks a control scheme of the
                // actions that the devices fit.
                currentControlScheme = scheme ?? (given[0] is Gamepad ? "Gamepad" : "Keyboard");
                return;
            }
            string first = scheme ?? defaultControlScheme;
            bool gamepadFirst = first != null && first != "Keyboard";
            if (gamepadFirst ? !PairGamepad(first) : !PairKeyboard())
            {
                if (scheme == null)
                {
                    if (gamepadFirst)
                    {
                        PairKeyboard();
                    }
                    else
                    {
                        PairGamepad("Gamepad");
                    }
                }
            }
        }

        private bool PairKeyboard()
        {
            foreach (InputDevice device in new InputDevice[] { Keyboard.current, Mouse.current })
            {
                if (device != null && !HeldByOther(device))
                {
                    m_Devices.Add(device);
                }
            }
            currentControlScheme = m_Devices.Count > 0 ? "Keyboard" : null;
            return m_Devices.Count > 0;
        }

        private bool PairGamepad(string scheme)
        {
            Gamepad free = null;
            foreach (Gamepad gamepad in Gamepad.all)
            {
                free = free ?? (HeldByOther(gamepad) ? null : gamepad);
            }
            if (free != null)
            {
                m_Devices.Add(free);
                currentControlScheme = scheme;
            }
            return free != null;
        }

        private bool HeldByOther(InputDevice device)
        {
            return Live().Exists(p => p != this && p.m_Devices.Contains(device));
        }

        // Listens to every action and enables the default map (the whole asset when none is named).
        private void Hook()
        {
            m_Hooked = m_Actions;
            if (m_Hooked == null)
            {
                return;
            }
            foreach (InputAction action in m_Hooked)
            {
                action.started += OnAction;
                action.performed += OnAction;
                action.canceled += OnAction;
            }
            InputActionMap map = string.IsNullOrEmpty(defaultActionMap) ? null : m_Hooked.FindActionMap(defaultActionMap);
            if (map != null)
            {
                map.Enable();
            }
            else
            {
                m_Hooked.Enable();
            }
        }

        private void Unhook()
        {
            if (m_Hooked == null)
            {
                return;
            }
            m_Hooked.Disable();
            foreach (InputAction action in m_Hooked)
            {
                action.started -= OnAction;
                action.performed -= OnAction;
                action.canceled -= OnAction;
            }
            m_Hooked = null;
        }

        private void OnAction(InputAction.CallbackContext context)
        {
            onActionTriggered?.Invoke(context);
            InputAction action = context.action;
            string fullName = action.actionMap?.name + "/" + action.name;
            foreach (ActionEvent actionEvent in actionEvents.ToArray())
            {
                // Events match by name, ignoring case, either bare or with the map, so a bare name
                // fires for that action in every map; Unity ties each event to the action's id.
                if (string.Equals(actionEvent.actionName, action.name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(actionEvent.actionName, fullName, StringComparison.OrdinalIgnoreCase))
                {
                    actionEvent.Invoke(context);
                }
            }
        }

        [Serializable]
        public partial class ActionEvent : UnityEvent<InputAction.CallbackContext>
        {
            public ActionEvent()
            {
            }

            // "Map/Action" or "Action".
            public string actionName { get; set; }
        }

        [Serializable]
        public partial class ControlsChangedEvent : UnityEvent<PlayerInput>
        {
        }
    }
}
