/*
 * Event info panel that bounces into view, shows a description and passes timer progress on to a
 * ClockTimerUI.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
public class EventUI : MonoBehaviour
{
    public TMPro.TextMeshProUGUI description;
    public ClockTimerUI clockTimerUI;
    public void Initialize(string desc, bool slider, float sliderValue=0, string sliderText="")
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 1).SetEase(Ease.OutBounce);

        description.text = desc;
        clockTimerUI.UpdateState(slider);
        clockTimerUI.UpdateValue(1);
        // When value equals maxValue, the remaining time is 0. This replaces the full fill just
        // set, leaving the bar empty until the first real update.
        UpdateBar(999, 999);
    }

    public void UpdateBar(float value, float maxValue)
    {

        clockTimerUI.UpdateValue(value, maxValue);
    }
}
