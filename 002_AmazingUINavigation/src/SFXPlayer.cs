/*
 * Plays FMOD one-shot sounds from an inspector list, chosen by position or by name. Each play
 * first checks that the event's GUID resolves in the Studio system. Sounds with a target play
 * through PlayOneShotAttached, and the rest use plain PlayOneShot. Failures only log a warning.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class SFXPlayer : MonoBehaviour
{
    public List<SFX> SFXs = new List<SFX>();

    public void PlayOneShotByIndex(int index)
    {
        if (index >= 0 && index < SFXs.Count)
        {
            SFX sfx = SFXs[index];

            if (sfx != null)
            {
                if (RuntimeManager.StudioSystem.getEventByID(sfx.eventReference.Guid, out EventDescription _) ==
                    global::FMOD.RESULT.OK)
                {
                    if (sfx.target != null)
                    {
                        RuntimeManager.PlayOneShotAttached(sfx.eventReference, sfx.target);
                    }
                    else
                    {
                        RuntimeManager.PlayOneShot(sfx.eventReference);
                    }
                    return;
                }
            }
            // Reached when the index is in range but the entry is null or its event does not
            // resolve.
            Debug.LogWarning("SFX null or invalid");
        }
        else
        {
            Debug.LogWarning("Index out of range");
        }
    }

    public void PlayOneShotByName(string name)
    {
        // Find returns the first entry with that name, so when names repeat, the later entries
        // never play.
        SFX sfx = SFXs.Find(s => s.name == name);
        if (sfx != null)
        {
            if (RuntimeManager.StudioSystem.getEventByID(sfx.eventReference.Guid, out EventDescription _) ==
                global::FMOD.RESULT.OK)
            {
                if (sfx.target != null)
                {
                    RuntimeManager.PlayOneShotAttached(sfx.eventReference, sfx.target);
                }
                else
                {
                    RuntimeManager.PlayOneShot(sfx.eventReference);
                }
                return;
            }
        }
        // Logged both when the name is missing and when its event does not resolve.
        Debug.LogWarning($"SFX with name {name} not found");
    }
}
