// Stand-in for Unity's Selectable : interactable state, selection, and moving the selection along its navigation.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        // Enabled Selectables, in the order they were enabled.
        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField]
        private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private Graphic m_TargetGraphic;

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            // Unlike Unity, switching interactable off here neither clears the selection from this
            // object nor updates any visual state.
            set { m_Interactable = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this))
            {
                s_Selectables.Add(this);
            }
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            base.OnDisable();
        }

        // Interactable, and no parent CanvasGroup (up to one ignoring its parents) forbids it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            Transform t = transform;
            while (t != null)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
                t = t.parent;
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system == null || system.alreadySelecting)
            {
                return;
            }
            system.SetSelectedGameObject(gameObject);
        }

        // The active, interactable Selectable whose centre lies most nearly in dir and closest.
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            Vector3 origin = transform.position;
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable sel in s_Selectables)
            {
                if (sel == this || sel == null || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                // Offsets run between transform positions, where Unity's Selectable measures from
                // the edge of this rect toward the other's centre.
                Vector3 toSel = sel.transform.position - origin;
                float dot = Vector3.Dot(dir, toSel);
                if (dot <= 0f)
                {
                    continue;
                }
                // Favours small angles and short distances alike.
                float score = dot / toSel.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = sel;
                }
            }
            return best;
        }

        private Selectable FindOnSide(Selectable explicitTarget, Vector3 dir, Navigation.Mode axis)
        {
            Navigation.Mode mode = m_Navigation.mode;
            if (mode == Navigation.Mode.Explicit)
            {
                return explicitTarget;
            }
            if (mode == Navigation.Mode.Automatic || mode == axis)
            {
                return FindSelectable(transform.rotation * dir);
            }
            return null;
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return FindOnSide(m_Navigation.selectOnLeft, Vector3.left, Navigation.Mode.Horizontal);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return FindOnSide(m_Navigation.selectOnRight, Vector3.right, Navigation.Mode.Horizontal);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return FindOnSide(m_Navigation.selectOnUp, Vector3.up, Navigation.Mode.Vertical);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return FindOnSide(m_Navigation.selectOnDown, Vector3.down, Navigation.Mode.Vertical);
        }

        // Moves the selection to the neighbour on that side when it is there and active.
        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        private void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive())
            {
                eventData.selectedObject = sel.gameObject;
            }
        }

        // Nothing is drawn, so selection and hover change no look.
        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }
}
