/*
 * Shows a countdown on a fill image. UpdateValue(float, float) turns elapsed time into remaining
 * time and drives the fill and the gradient colour. Within the last countdownRange seconds it also
 * shows whole seconds, punches the number each time it changes, raises OnCountdownEvent and loops
 * a pulse on the whole clock. runningOutOfTime records whether that pulse is active, so the loop
 * is started once on entering the range and killed once on leaving it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class ClockTimerUI : MonoBehaviour
{
    [SerializeField] private Image fillImage;
    [SerializeField] private TMPro.TextMeshProUGUI valueDisplay;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private Gradient colorGradient;
    [SerializeField] private Vector3 scalePunch;
    [SerializeField] private float punchDuration;

    [Header("Countdown")]
    [SerializeField] private int countdownRange = 5;
    [SerializeField] private Vector3 pulseScale;
    [SerializeField] private float pulseDuration;
    [SerializeField] private UnityEvent<int> OnCountdownEvent;

    bool runningOutOfTime;

    Sequence pulseSequence;
    /// <summary>
    /// Shows or hides the clock through alpha only, so the object stays active. The number stays
    /// hidden until the countdown range is reached.
    /// </summary>
    public void UpdateState(bool state)
    {
        canvasGroup.alpha = state ? 1 : 0;

        valueDisplay.enabled = false;

        if (OnCountdownEvent == null)
            OnCountdownEvent = new UnityEvent<int>();
    }

    /// <summary>
    /// value is a 0..1 fraction that sets both the fill amount and the gradient position.
    /// </summary>
    public void UpdateValue(float value)
    {
        fillImage.fillAmount = value;
        fillImage.color = colorGradient.Evaluate(value);
    }

    /// <summary>
    /// value is elapsed time and maxValue the total. For example, value 27 with maxValue 30 leaves
    /// 3 s, a fill of 0.1, and with countdownRange 5 the text shows 3.
    /// </summary>
    public void UpdateValue(float value, float maxValue)
    {
        float currentTime = maxValue - value;

        if (currentTime < 0)
            currentTime = 0;

        UpdateValue(currentTime / maxValue);

        valueDisplay.enabled = currentTime <= countdownRange;

        if (currentTime <= countdownRange)
        {
            // Runs only on the first update inside the range. It kills any old pulse and resets
            // the scale to 1 so the punch starts from rest, then loops the punch forever (-1).
            if (!runningOutOfTime)
            {
                if (pulseSequence != null)
                    pulseSequence.Kill();

                transform.localScale = Vector3.one;

                pulseSequence = DOTween.Sequence();

                pulseSequence.Append(transform.DOPunchScale(pulseScale, pulseDuration));
                pulseSequence.SetLoops(-1);

            }

            // CeilToInt rounds up, so 2.1 s left shows 3. The event fires only when this displayed
            // integer changes, not on every frame.
            string newText = Mathf.CeilToInt(currentTime).ToString();

            if (newText != valueDisplay.text)
            {
                valueDisplay.text = newText;

                valueDisplay.transform.DOKill();
                valueDisplay.transform.localScale = Vector3.one;
                valueDisplay.transform.DOPunchScale(scalePunch, punchDuration).SetEase(Ease.OutCirc);

                OnCountdownEvent.Invoke(Mathf.CeilToInt(currentTime));
            }

            runningOutOfTime = true;
        }
        else
        {
            // Leaving the range, for example after the time is reset, stops the pulse and restores
            // the scale to 1.
            if (runningOutOfTime)
            {
                if (pulseSequence != null)
                    pulseSequence.Kill();

                transform.localScale = Vector3.one;
            }

            runningOutOfTime = false;
        }
    }

    /// <summary>
    /// DOTween tweens keep running on disabled objects, so both the looping pulse and the number
    /// punch are killed here.
    /// </summary>
    private void OnDisable()
    {
        if (pulseSequence != null)
            pulseSequence.Kill();

        valueDisplay.transform.DOKill();
    }
}
