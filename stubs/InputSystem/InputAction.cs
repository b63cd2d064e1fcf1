// Stand-in for the Input System's InputAction : a named action the host presses and releases, raising started/performed/canceled.
using System;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled
    }

    public partial class InputAction
    {
        private object m_Value;
        private bool m_Enabled;

        /// <summary>
        /// Only a name is taken, where Unity's constructor also accepts an action type, binding,
        /// interactions, processors and expected control type.
        /// </summary>
        public InputAction(string name = null)
        {
            this.name = name;
        }

        public string name { get; }
        public InputActionMap actionMap { get; internal set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (m_Enabled)
            {
                return;
            }
            m_Enabled = true;
            phase = InputActionPhase.Waiting;
        }

        // An action in progress is canceled, as Unity does when disabling it.
        public void Disable()
        {
            if (!m_Enabled)
            {
                return;
            }
            if (phase == InputActionPhase.Started || phase == InputActionPhase.Performed)
            {
                Cancel();
            }
            m_Enabled = false;
            phase = InputActionPhase.Disabled;
        }

        // Host: a button or axis (float) goes to value; Started then Performed, or Performed again while held.
        public void Press(float value = 1f)
        {
            Actuate(value);
        }

        // Host: a stick or direction goes to value.
        public void Press(Vector2 value)
        {
            Actuate(value);
        }

        // Host: back to rest; Canceled, then Waiting. Disabled actions ignore the host.
        public void Release()
        {
            if (m_Enabled && (phase == InputActionPhase.Started || phase == InputActionPhase.Performed))
            {
                Cancel();
                phase = InputActionPhase.Waiting;
            }
        }

        private void Actuate(object value)
        {
            if (!m_Enabled)
            {
                return;
            }
            m_Value = value;
            if (phase == InputActionPhase.Waiting)
            {
                phase = InputActionPhase.Started;
                Raise(started, new CallbackContext(this, InputActionPhase.Started));
            }
            phase = InputActionPhase.Performed;
            Raise(performed, new CallbackContext(this, InputActionPhase.Performed));
        }

        private void Cancel()
        {
            m_Value = null;
            phase = InputActionPhase.Canceled;
            Raise(canceled, new CallbackContext(this, InputActionPhase.Canceled));
        }

        // Like the Input System, an exception in a callback is logged and the other callbacks still run.
        private static void Raise(Action<CallbackContext> callbacks, CallbackContext context)
        {
            foreach (Action<CallbackContext> callback in callbacks?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    callback(context);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// This converts between value shapes, where Unity's ReadValue throws
        /// InvalidOperationException for a type the bound control does not produce. A float reads
        /// as a Vector2 with y 0, so Press(0.5f) then ReadValue&lt;Vector2&gt;() gives (0.5, 0). A
        /// Vector2 read as a float gives its magnitude, so (3, 4) reads as 5. A bool is true for
        /// any nonzero value, and any other type gives default.
        /// </summary>
        private static TValue Convert<TValue>(object value) where TValue : struct
        {
            if (value is TValue same)
            {
                return same;
            }
            Vector2 v = value is Vector2 vec ? vec : value is float f ? new Vector2(f, 0f) : Vector2.zero;
            object result = null;
            if (typeof(TValue) == typeof(Vector2))
            {
                result = v;
            }
            else if (typeof(TValue) == typeof(float))
            {
                result = value is float x ? x : v.magnitude;
            }
            else if (typeof(TValue) == typeof(bool))
            {
                result = v != Vector2.zero;
            }
            return result == null ? default : (TValue)result;
        }

        public partial struct CallbackContext
        {
            private readonly InputActionPhase m_Phase;
            private readonly object m_Value;

            internal CallbackContext(InputAction action, InputActionPhase phase)
            {
                this.action = action;
                m_Phase = phase;
                m_Value = action.m_Value;
            }

            public InputAction action { get; }
            public bool started => m_Phase == InputActionPhase.Started;
            public bool performed => m_Phase == InputActionPhase.Performed;
            public bool canceled => m_Phase == InputActionPhase.Canceled;

            public TValue ReadValue<TValue>() where TValue : struct
            {
                return Convert<TValue>(m_Value);
            }
        }
    }
}
