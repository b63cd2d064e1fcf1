// Stand-in for I2 Localization's Localize component : holds a term and writes its translation into the text on its object when enabled, when asked and when CurrentLanguage changes.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public partial class Localize : MonoBehaviour
    {
        static readonly List<Localize> active = new List<Localize>();

        public string mTerm = string.Empty;

        public void SetTerm(string primary)
        {
            mTerm = primary;
        }

        // A term the sources lack leaves the text as it is.
        public void OnLocalize(bool Force = false)
        {
            string translation = LocalizationManager.GetTranslation(mTerm);
            if (translation == null) return;
            var text = GetComponent<TextMeshProUGUI>();
            if (text != null) text.text = translation;
        }

        internal static void LocalizeAll()
        {
            foreach (var localize in active.ToArray())
            {
                if (localize != null) localize.OnLocalize(true);
            }
        }

        void OnEnable()
        {
            active.Add(this);
            OnLocalize();
        }

        void OnDisable()
        {
            active.Remove(this);
        }
    }
}
