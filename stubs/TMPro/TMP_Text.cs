// Stand-in for TextMeshPro's text components : keep the text and its settings; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract partial class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            // Only stores the string, while TextMeshPro also marks the text's mesh and layout for
            // rebuilding.
            set { m_text = value ?? string.Empty; }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public float fontSize { get; set; } = 36f;
    }

    public partial class TextMeshProUGUI : TMP_Text
    {
    }
}
