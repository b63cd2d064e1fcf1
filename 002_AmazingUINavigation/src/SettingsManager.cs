/*
 * Holds player settings and global time control as a singleton. Awake loads saved gameplay flags
 * and FMOD bus volumes through SaveManager. Each setter saves its new value at once, and some
 * raise an event for listeners. Pause and hit stop share Time.timeScale, so PauseGame cancels a
 * running hit stop and HitStop does nothing while paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core.Easing;
using UnityEngine.Events;
using FMODUnity;
using FMOD.Studio;

public class SettingsManager : Singleton<SettingsManager>
{
    public bool showDamage;
    public bool vibration;
    public bool screenShake;
    public bool turnOffProps;
    /// <summary>
    /// Read from the save on every access, with a default of 1. SetSkillsAlpha writes it there
    /// rather than to a field.
    /// </summary>
    public float SkillsAlpha => SaveManager.LoadFloat("SkillsAlpha", 1f); 
    public List<bool> autoAim;
    
    public UnityEvent<float> onChangeSkillsAlpha;
    public UnityEvent<bool> onChangeTurnOffProps;

    public bool lockAllMenus;

    public bool isPaused;
    Coroutine hitStopCoroutine;

    string masterBusPath = "bus:/";
    string musicBusPath = "bus:/Music";
    string sfxBusPath = "bus:/SFX";
    string uiBusPath = "bus:/UI";

    Bus masterBus;
    Bus musicBus;
    Bus sfxBus;
    Bus uiBus;

    protected override void Awake()
    {
        base.Awake();
        LoadGameSettings();
        LoadAudioSettings();
    }

    public void LoadGameSettings()
    {
        showDamage = SaveManager.LoadBool("ShowDamage", true);
        screenShake = SaveManager.LoadBool("ScreenShake", true);
        turnOffProps = SaveManager.LoadBool("TurnOffProps", false);

        // The list must already exist, because it is cleared rather than created. It is rebuilt
        // with exactly two entries, for player indexes 0 and 1. They are keyed "autoAim" plus the
        // index, the same keys the ChangeAutoAim overloads write.
        autoAim.Clear();
        autoAim.Add(SaveManager.LoadBool("autoAim0", false));
        autoAim.Add(SaveManager.LoadBool("autoAim1", false));
    }

    public void SetShowDamage(bool show)
    {
        showDamage = show;
        SaveManager.SaveBool("ShowDamage", showDamage);
    }

    public void SetScreenShake(bool show)
    {
        screenShake = show;
        SaveManager.SaveBool("ScreenShake", screenShake);
    }

    public void SetTurnOffProps(bool show)
    {
        turnOffProps = show;
        SaveManager.SaveBool("TurnOffProps", turnOffProps);
        onChangeTurnOffProps?.Invoke(turnOffProps);
    }

    public void ChangeAutoAim(int playerIndex)
    {
        // The saved value is the negation of the current one, so the save and the in-memory flip
        // stay in step; for example, false becomes true in both.
        SaveManager.SaveBool("autoAim" + playerIndex, !autoAim[playerIndex]);
        autoAim[playerIndex] = !autoAim[playerIndex];
    }

    public void ChangeAutoAim(int playerIndex, bool state)
    {
        SaveManager.SaveBool("autoAim" + playerIndex, state);
        autoAim[playerIndex] = state;
    }

    public void SetSkillsAlpha(float value)
    {
        SaveManager.SaveFloat("SkillsAlpha", value);
        onChangeSkillsAlpha?.Invoke(value);
    }

    #region Audio
    void LoadAudioSettings()
    {
        masterBus = RuntimeManager.GetBus(masterBusPath);
        musicBus = RuntimeManager.GetBus(musicBusPath);
        sfxBus = RuntimeManager.GetBus(sfxBusPath);
        uiBus = RuntimeManager.GetBus(uiBusPath);

        // Each stored volume, default 0.5, is reapplied after the buses are fetched, because the
        // setters need the buses. The UI bus has no setting of its own and follows the SFX volume.
        SetMasterVolume(GetMasterVolume());
        SetMusicVolume(GetMusicVolume());
        SetSFXVolume(GetSFXVolume());
    }

    public float GetMasterVolume()
    {
        return SaveManager.LoadFloat("master", 0.5f);
    }

    public float GetMusicVolume()
    {
        return SaveManager.LoadFloat("music", 0.5f);
    }

    public float GetSFXVolume()
    {
        return SaveManager.LoadFloat("sfx", 0.5f);
    }

    public void SetMasterVolume(float value)
    {
        SaveManager.SaveFloat("master", value);
        masterBus.setVolume(value);
    }

    public void SetMusicVolume(float value)
    {
        SaveManager.SaveFloat("music", value);
        musicBus.setVolume(value);
    }

    public void SetSFXVolume(float value)
    {
        SaveManager.SaveFloat("sfx", value);
        sfxBus.setVolume(value);
        uiBus.setVolume(value);
    }
    #endregion

    #region PauseResume
    public void PauseGame(bool pauseAudio = true)
    {
        if (isPaused) return;

        // Cancela hit stop se estiver ativo
        if (hitStopCoroutine != null)
        {
            StopCoroutine(hitStopCoroutine);
            hitStopCoroutine = null;
        }

        Time.timeScale = 0f;
        isPaused = true;

        // Only the SFX bus is paused, so music keeps playing.
        if (pauseAudio)
            RuntimeManager.GetBus("bus:/SFX").setPaused(true);
    }

    public void ResumeGame()
    {
        // The time scale is reset before the paused check. Calling this when not paused therefore
        // still restores normal speed, for example ending a hit stop slowdown early.
        Time.timeScale = 1f;

        if (!isPaused) return;

        isPaused = false;

        RuntimeManager.GetBus("bus:/SFX").setPaused(false);
    }
    #endregion

    #region Hit Stop
    public void HitStop(float duration, float timeScaleDuringHitStop = 0.05f)
    {
        if (isPaused) return;

        // Se já estiver em hit stop, cancela para reiniciar com novo duration
        if (hitStopCoroutine != null)
            StopCoroutine(hitStopCoroutine);

        // A new call replaces the running hit stop, so the slowdown lasts for the duration given
        // by the latest call.
        hitStopCoroutine = StartCoroutine(HitStopCoroutine(duration, timeScaleDuringHitStop));
    }

    private IEnumerator HitStopCoroutine(float duration, float timeScaleDuringHitStop)
    {
        Time.timeScale = timeScaleDuringHitStop;
        // Unscaled time keeps the slowdown from stretching its own length. A duration of 0.1 at
        // scale 0.05 lasts 0.1 real seconds, not 2.
        float unscaledEndTime = Time.unscaledTime + duration;

        while (Time.unscaledTime < unscaledEndTime)
        {
            if (isPaused) yield break; // Interrompe se o jogo foi pausado
            yield return null;
        }

        Time.timeScale = 1f;
        hitStopCoroutine = null;
    }
    #endregion
}
