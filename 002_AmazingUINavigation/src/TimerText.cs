/*
 * Singleton label that mirrors GameManager.timer as minutes, seconds and milliseconds, rebuilding
 * the text only when the timer value changes.
 */
using System;
using System.Text;
using TMPro;

public class TimerText : Singleton<TimerText>
{
    public TextMeshProUGUI timerText;

    private float cachedTimer;
    private readonly StringBuilder stringBuilder = new StringBuilder();

    private void Start()
    {
        // Overwrites any inspector assignment with the text component on this same object.
        timerText = GetComponent<TextMeshProUGUI>();
        cachedTimer = Singleton<GameManager>.Instance.timer;
        UpdateTimerText();
    }

    private void Update()
    {
        float timer = Singleton<GameManager>.Instance.timer;
        if (timer != cachedTimer)
        {
            cachedTimer = timer;
            UpdateTimerText();
        }
    }

    private void UpdateTimerText()
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(cachedTimer);
        stringBuilder.Clear();
        // Only the Minutes component is used, so hours are dropped: 3725.5 s is 1 h 2 min 5.5 s
        // and shows as 02:05.500.
        stringBuilder.AppendFormat("{0:D2}:{1:D2}.{2:D3}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
        timerText.text = stringBuilder.ToString();
    }
    
    /// <summary>
    /// Uses the same format as the label but with its own builder, so it does not share the
    /// instance builder.
    /// </summary>
    public static string TimeTextBySec(float seconds)
    {
        StringBuilder sb = new StringBuilder();
        TimeSpan timeSpan = TimeSpan.FromSeconds(seconds);
        sb.Clear();
        sb.AppendFormat("{0:D2}:{1:D2}.{2:D3}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
        return sb.ToString();
    }
}
