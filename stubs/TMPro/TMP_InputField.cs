// Stand-in for TextMeshPro's TMP_InputField : its text with onValueChanged on change.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public partial class TMP_InputField : Selectable
    {
        [Serializable]
        public partial class OnChangeEvent : UnityEvent<string>
        {
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        /// <summary>
        /// Unlike TextMeshPro, no character limit is applied to the stored text.
        /// </summary>
        private void SetText(string input, bool sendCallback)
        {
            string newText = input ?? string.Empty;
            if (newText == m_Text)
            {
                return;
            }
            m_Text = newText;
            if (sendCallback)
            {
                onValueChanged.Invoke(newText);
            }
        }
    }
}
