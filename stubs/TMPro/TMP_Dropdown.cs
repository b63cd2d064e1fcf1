// Stand-in for TextMeshPro's TMP_Dropdown : a list of options and the chosen index, shown in the caption; onValueChanged on change; a submit opens the list of options, a submit on one chooses it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public partial class TMP_Dropdown : Selectable, ISubmitHandler
    {
        [Serializable]
        public partial class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public partial class DropdownEvent : UnityEvent<int>
        {
        }

        public TMP_Text captionText;
        public Image captionImage;
        public DropdownEvent onValueChanged = new DropdownEvent();

        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField]
        private int m_Value;

        private GameObject m_Dropdown;

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; RefreshShownValue(); }
        }

        public int value
        {
            get { return m_Value; }
            set { SetValue(value, true); }
        }

        private void SetValue(int input, bool sendCallback)
        {
            int newValue = Mathf.Clamp(input, 0, Mathf.Max(0, m_Options.Count - 1));
            if (newValue == m_Value)
            {
                return;
            }
            m_Value = newValue;
            RefreshShownValue();
            if (sendCallback)
            {
                onValueChanged.Invoke(m_Value);
            }
        }

        // The caption shows the chosen option.
        public void RefreshShownValue()
        {
            OptionData shown = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (captionText != null)
            {
                captionText.text = shown != null ? shown.text : string.Empty;
            }
            if (captionImage != null)
            {
                captionImage.sprite = shown != null ? shown.image : null;
                captionImage.enabled = captionImage.sprite != null;
            }
        }

        /// <summary>
        /// Submit opens the list as in TextMeshPro, but this stub has no pointer-click or cancel
        /// handling, so a cancel leaves the list open where the real dropdown would hide it.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            Show();
        }

        // The list: an item (a Toggle) an option below the dropdown, linked up and down, the chosen one selected.
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null || m_Options.Count == 0)
            {
                return;
            }
            // The list is built bare, without the template, blocker, scroll view and fade the real
            // dropdown uses; each item is only a Toggle placed 40 units below the one before.
            m_Dropdown = new GameObject("Dropdown List", typeof(RectTransform));
            m_Dropdown.transform.SetParent(transform, false);
            var items = new List<Toggle>();
            for (int i = 0; i < m_Options.Count; i++)
            {
                var item = new GameObject("Item " + i + ": " + m_Options[i].text, typeof(RectTransform));
                item.transform.SetParent(m_Dropdown.transform, false);
                item.transform.localPosition = new Vector3(0f, -40f * (i + 1), 0f);
                Toggle toggle = item.AddComponent<Toggle>();
                toggle.SetIsOnWithoutNotify(i == m_Value);
                int index = i;
                toggle.onValueChanged.AddListener(on => OnSelectItem(index));
                items.Add(toggle);
            }
            for (int i = 0; i < items.Count; i++)
            {
                items[i].navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = i > 0 ? items[i - 1] : null,
                    selectOnDown = i < items.Count - 1 ? items[i + 1] : null
                };
            }
            EventSystem.current?.SetSelectedGameObject(items[Mathf.Clamp(m_Value, 0, items.Count - 1)].gameObject);
        }

        public void Hide()
        {
            if (m_Dropdown == null)
            {
                return;
            }
            // The list goes at once, without the real dropdown's fade-out and delayed destroy.
            Destroy(m_Dropdown);
            m_Dropdown = null;
            Select();
        }

        private void OnSelectItem(int index)
        {
            value = index;
            Hide();
        }

        public void AddOptions(List<string> newOptions)
        {
            foreach (string option in newOptions)
            {
                m_Options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }
}
