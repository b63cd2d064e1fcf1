// Stand-in for the Input System's InputSystemUIInputModule : turns its Navigate/Submit/Cancel actions into move/submit/cancel events on the selected UI object.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    public partial class InputSystemUIInputModule : BaseInputModule
    {
        // The actions it reads, found by these names in actionsAsset (Unity's default UI actions).
        private const string MoveAction = "UI/Navigate";
        /// <summary>
        /// Unity takes these as settable move, submit and cancel action references; here they are
        /// fixed names, and nothing is sent for any of them the asset lacks.
        /// </summary>
        private const string SubmitAction = "UI/Submit";
        private const string CancelAction = "UI/Cancel";

        [SerializeField]
        private InputActionAsset m_ActionsAsset;

        [System.NonSerialized]
        private InputActionAsset m_Hooked;
        // Performed actions wait here for the EventSystem's next Process, as Unity sends UI events in its update.
        private readonly List<InputAction.CallbackContext> m_Pending = new List<InputAction.CallbackContext>();

        public InputActionAsset actionsAsset
        {
            get { return m_ActionsAsset; }
            set
            {
                Unhook();
                m_ActionsAsset = value;
                if (isActiveAndEnabled)
                {
                    Hook();
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_ActionsAsset == null)
            {
                // Unity's default UI actions when none are assigned.
                m_ActionsAsset = ScriptableObject.CreateInstance<InputActionAsset>();
                m_ActionsAsset.name = "DefaultInputActions";
                InputActionMap ui = m_ActionsAsset.AddActionMap("UI");
                // Only these three are made; Unity's default UI map also holds pointer actions
                // such as Point and Click, and no pointer events are sent here.
                ui.AddAction("Navigate");
                ui.AddAction("Submit");
                ui.AddAction("Cancel");
            }
            Hook();
        }

        protected override void OnDisable()
        {
            Unhook();
            base.OnDisable();
        }

        // Subscribes to the three actions and enables them.
        private void Hook()
        {
            m_Hooked = m_ActionsAsset;
            foreach (InputAction action in Actions(m_Hooked))
            {
                action.performed += OnPerformed;
                action.Enable();
            }
        }

        private void Unhook()
        {
            foreach (InputAction action in Actions(m_Hooked))
            {
                action.performed -= OnPerformed;
            }
            m_Hooked = null;
            m_Pending.Clear();
        }

        private static IEnumerable<InputAction> Actions(InputActionAsset asset)
        {
            if (asset == null)
            {
                yield break;
            }
            foreach (string name in new[] { MoveAction, SubmitAction, CancelAction })
            {
                InputAction action = asset.FindAction(name);
                if (action != null)
                {
                    yield return action;
                }
            }
        }

        private void OnPerformed(InputAction.CallbackContext context)
        {
            m_Pending.Add(context);
        }

        public override void Process()
        {
            InputAction.CallbackContext[] pending = m_Pending.ToArray();
            m_Pending.Clear();
            EventSystem system = eventSystem;
            if (system == null || !system.sendNavigationEvents)
            {
                return;
            }
            foreach (InputAction.CallbackContext context in pending)
            {
                GameObject selected = system.currentSelectedGameObject;
                if (selected == null)
                {
                    continue;
                }
                string name = context.action.name;
                if (name == "Navigate")
                {
                    Vector2 move = context.ReadValue<Vector2>();
                    var axis = new AxisEventData(system) { moveVector = move, moveDir = Direction(move) };
                    if (axis.moveDir != MoveDirection.None)
                    {
                        // One move goes out per performed callback; Unity also repeats a held move
                        // after moveRepeatDelay, at moveRepeatRate.
                        ExecuteEvents.Execute(selected, axis, ExecuteEvents.moveHandler);
                    }
                }
                else if (name == "Submit")
                {
                    ExecuteEvents.Execute(selected, new BaseEventData(system), ExecuteEvents.submitHandler);
                }
                else
                {
                    ExecuteEvents.Execute(selected, new BaseEventData(system), ExecuteEvents.cancelHandler);
                }
            }
        }

        // The larger axis wins; under Unity's 0.6 dead zone there is no move.
        private static MoveDirection Direction(Vector2 move)
        {
            if (move.sqrMagnitude < 0.6f * 0.6f)
            {
                return MoveDirection.None;
            }
            if (Mathf.Abs(move.x) > Mathf.Abs(move.y))
            {
                return move.x > 0 ? MoveDirection.Right : MoveDirection.Left;
            }
            return move.y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }
    }
}
