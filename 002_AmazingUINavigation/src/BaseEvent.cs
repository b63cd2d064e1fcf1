/*
 * Base for timed in-game events. A subclass runs InternalPlay, which caches the UI manager and
 * waits initialWaitTime, and then ends through HandleVictory or HandleDefeat. Victory marks the
 * event completed, raises saved counters and opens the rewards menu. Defeat shows a header message
 * and applies loseReward to the GameManager player when one is set. InitializeEventUI opens the
 * event menu and fills the event panel, and UpdateTimerDisplay then drives its bar from
 * elapsedTime and eventTime. uiManager is set only in InternalPlay or InitializeEventUI, so
 * HandleDefeat and UpdateTimerDisplay depend on one of them having run first.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;

[Serializable]
public abstract class BaseEvent
{
    public string eventID;
    public bool completed;
    public float initialWaitTime;
    public string eventTitleText;
    public string eventText;
    public float eventTime;
    public float elapsedTime;
    [SerializeReference]
    public BaseReward winReward;
    /// <summary>
    /// When null, HandleDefeat shows the generic localized fail text and applies nothing; otherwise
    /// the reward supplies the text and is applied to the player.
    /// </summary>
    [SerializeReference]
    public BaseReward loseReward;
    [HideInInspector] protected NewUIManager uiManager;
    public virtual IEnumerator InternalPlay()
    {
        uiManager = Singleton<NewUIManager>.Instance;
        yield return new WaitForSeconds(initialWaitTime);
    }
    
    public virtual void HandleDefeat()
    {
        Singleton<GameManager>.Instance.onEventFail?.Invoke();
        
        if (loseReward == null)
        {
            uiManager.eventHeaderUI.StartCoroutine(uiManager.eventHeaderUI.Loose(LocalizationManager.GetTranslation("Events/fail_event")));
            return;
        }
        
        uiManager.eventHeaderUI.StartCoroutine(
            uiManager.eventHeaderUI.Loose(loseReward.GetRewardText()));
        loseReward.Apply(Singleton<GameManager>.Instance.player);
    }
    
    public virtual IEnumerator VictoryFeedback(float time = 2f)
    {
        Singleton<AudioManager>.Instance.PlaySfx(Sfxs.eventWin);
        if (EventWinEffectCaller.Instance)
        {
            EventWinEffectCaller.Instance.ActivateWinEffects();
        }

        yield return new WaitForSeconds(time);
    }
    
    public virtual void HandleVictory()
    {
        completed = true;
        
        // The per-event count is read before it is incremented. A markCount of 0 therefore means
        // this is the first win for this eventID, and UniqueEvents grows only then; a second win
        // reads 1 and skips that step.
        int markCount = SaveManager.LoadInt("event_"+eventID, 0);
        SaveManager.AddInt("event_" + eventID, 1);     
        
        if (markCount == 0)
            SaveManager.AddInt("UniqueEvents", 1);
        
        SaveManager.AddInt("EventWinCount", 1);
        
        Singleton<GameManager>.Instance.onEventSucess?.Invoke();
        Singleton<UIManager>.Instance.OpenRewardsMenu();
    }

    /// <summary>
    /// eventTitleText and eventText hold localization keys that are translated on every call.
    /// Subclasses can override GetEventStatusText to show something other than the header text.
    /// </summary>
    public virtual string GetEventHeaderTitleText()
    {
        return LocalizationManager.GetTranslation(eventTitleText);
    }
    public virtual string GetEventHeaderText() {
        return LocalizationManager.GetTranslation(eventText);
    }

    public virtual string GetEventStatusText() {
        return GetEventHeaderText();
    }

    public IEnumerator InitializeEventUI(bool slider = true, float sliderValue = 0f, string sliderText = "0s")
    {
        uiManager = Singleton<NewUIManager>.Instance;
        
        Singleton<UIManager>.Instance.OpenEventMenu(this);
        uiManager.eventUi.Initialize(GetEventStatusText(), slider, sliderValue, sliderText);
        uiManager.eventUi.gameObject.SetActive(true);
        
        // The panel is shown, hidden after one frame end, and shown again after the next. This
        // only completes when InitializeEventUI is run as a coroutine.
        yield return new WaitForEndOfFrame();
        uiManager.eventUi.gameObject.SetActive(false);
        
        yield return new WaitForEndOfFrame();
        uiManager.eventUi.gameObject.SetActive(true);
    }

    public virtual void UpdateTimerDisplay() {
        uiManager.eventUi.gameObject.SetActive(true);
        uiManager.eventUi.UpdateBar(elapsedTime, eventTime);
    }

    /// <summary>
    /// Wraps s in a yellow rich-text color tag, pushes it to each player's event progress display,
    /// and returns the tagged string for the caller to reuse.
    /// </summary>
    public string HighlightText(string s)
    {
        string ret = $"<color=yellow>{s}</color>";
        foreach (var player in Singleton<PlayersManager>.Instance.playerList)
        {
            player.ShowEventProgress(ret);
        }
        return ret;
    }
}
