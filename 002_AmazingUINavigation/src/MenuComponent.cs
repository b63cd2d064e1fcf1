/*
 * A selector widget that either cycles through a list of option strings or wraps a Slider.
 * SelectItem wraps the index and shows the option, either through an I2 Localize component with
 * the term "Menu/" plus the option or as raw text. It then raises onChangeItem with the option and
 * its index. NextItem and PreviousItem wrap around both ends. The float Init forwards slider
 * changes to onChangeSliderValue.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuComponent : MonoBehaviour
{
    public List<string> options = new List<string>();

    public bool localize;
    public TextMeshProUGUI valueText;
    private int currentSelected = 0;
    
    public Slider slider;

    public UnityEvent<string, int> onChangeItem;
    public UnityEvent<float> onChangeSliderValue;
    
    public void Init(List<string> newOptions, int selected = 0)
    {
        // The list is copied, so later edits to the caller's list don't reach this widget.
        options = new List<string>(newOptions);
        SelectItem(selected);
    }
    
    public void Init(float value)
    {
        slider.value = value;
        slider.onValueChanged.AddListener((x) =>
        {
            onChangeSliderValue?.Invoke(x);
        });
    }

    public void NextItem()
    {
        if (options.Count == 0)
            return;

        currentSelected = (currentSelected + 1) % options.Count;
        SelectItem(currentSelected);
        }

    public void PreviousItem()
    {
        if (options.Count == 0)
            return;
                
        // Adding Count before the modulo keeps the result non-negative. With 3 options at index 0:
        // (0 - 1 + 3) % 3 = 2.
        currentSelected = (currentSelected - 1 + options.Count) % options.Count;
        SelectItem(currentSelected);
    }

    public void SelectItem(int pageIndex)
    {
        if (options.Count == 0)
            return;
        
        // Wraps a one-step overshoot either way. With 4 options, -1 becomes 3 and 4 becomes 0.
        currentSelected = (pageIndex + options.Count) % options.Count;

        string term = "Menu/" + options[currentSelected];

        if (localize)
        {
            var localizer = valueText.GetComponent<Localize>();
            localizer.SetTerm(term);
            localizer.OnLocalize(true);
        }
        else
        {
            valueText.text = options[currentSelected];
            
            // Even with localize off, the "Unlimited" option is translated and gets its Localize
            // term, so it follows language changes.
            if (term == "Menu/Unlimited")
            {
                valueText.text = LocalizationManager.GetTranslation("Menu/Unlimited");
                var localizer = valueText.GetComponent<Localize>();
                localizer.SetTerm(term);
                localizer.OnLocalize(true);
            }
        }
        onChangeItem?.Invoke(options[currentSelected], currentSelected);
    }
    
}
