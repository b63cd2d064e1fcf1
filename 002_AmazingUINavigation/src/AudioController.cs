/*
 * Plays a per-language FMOD one-shot chosen by index from SFXsLoc, picking the variant that
 * matches the current I2 Localization language, and passes an end request on to a
 * CutsceneController.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

[Serializable]
public class LocalizedSFX
{
    public EventReference eng;
    public EventReference ptbr;
    public EventReference ch;
    public EventReference jp;
}

public class playsound : MonoBehaviour
{
    public List<LocalizedSFX> SFXsLoc = new List<LocalizedSFX>();
    public CutsceneController controller;
    
    public void PlaySound(int index)
    {
        LocalizedSFX _sfx = SFXsLoc[index];
        EventReference _sound = _sfx.eng;

        // The checks run in sequence, so a language name that matches more than one of these words
        // takes the last match, and any other language keeps the English event.
        if(I2.Loc.LocalizationManager.CurrentLanguage.Contains("Chinese"))
        {
            _sound = _sfx.ch;
        }

        if(I2.Loc.LocalizationManager.CurrentLanguage.Contains("Portuguese"))
        {
            _sound = _sfx.ptbr;
        }

        if(I2.Loc.LocalizationManager.CurrentLanguage.Contains("Japanese"))
        {
            _sound = _sfx.jp;
        }

        RuntimeManager.PlayOneShot(_sound);
    }
    public void End()
    {
        controller.EndCutscene();
    }
}
