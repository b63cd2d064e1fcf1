/*
 * Plays FMOD sound effects, picked by index from an inspector list or passed in directly, either
 * as one-shots or attached to a GameObject, and tracks one music event instance at a time. Before
 * firing, PlaySfx checks that the event's GUID resolves in the Studio system, so a reference that
 * does not resolve leads to a warning instead of a playback call. All music calls share
 * currentMusic. Each new track stops the previous one with fade-out and releases it before the
 * next is created and started.
 */
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;


public class AudioManager : Singleton<AudioManager>
{
    public List<SFX> SFXs = new List<SFX>();

    public List<EventReference> musics = new List<EventReference>();
    /// <summary>
    /// Starts as the default handle, which the isValid checks below treat as no music playing, so
    /// the first PlayMusic skips the stop and release step.
    /// </summary>
    FMOD.Studio.EventInstance currentMusic;
    private int currentIndex = -1;

    public void Start()
    {

    }

    /// <summary>
    /// Valid indices run from 0 to SFXs.Count - 1, and any other index only logs a warning. A
    /// non-null target makes the one-shot follow that object; otherwise it plays unattached.
    /// </summary>
    public void PlaySfx(int index, GameObject target = null)
    {
        if (index >= 0 && index < SFXs.Count)
        {
            var sfx = SFXs[index];
            sfx.target = target;
            if (sfx != null)
            {
                FMOD.Studio.EventDescription eventDescription;



                // getEventByID must return OK, meaning the GUID names a loaded event; otherwise
                // control falls through to the "null or invalid" warning below.
                if (FMODUnity.RuntimeManager.
                    StudioSystem.getEventByID(sfx.eventReference.Guid, out eventDescription) == FMOD.RESULT.OK)
                {
                    if (sfx.target != null)
                    {
                        RuntimeManager.PlayOneShotAttached(sfx.eventReference, sfx.target);
                        return;
                    }
                    else
                    {
                        RuntimeManager.PlayOneShot(sfx.eventReference);
                        return;
                    }
                }



            }
            Debug.LogWarning("SFX null or invalid");
            return;
        }
        Debug.LogWarning("Index out of range");
    }




    /// <summary>
    /// Creates an instance, places it at the target's 3D position and attaches it so it keeps
    /// following the transform (and the Rigidbody, if there is one). It then starts it and releases
    /// it at once; FMOD frees a released instance only after playback ends.
    /// </summary>
    public void PlayAttachedAndRelease(EventReference sfxRef, GameObject target)
    {
        var inst = RuntimeManager.CreateInstance(sfxRef);
        inst.set3DAttributes(RuntimeUtils.To3DAttributes(target.transform));
        RuntimeManager.AttachInstanceToGameObject(inst, target.transform, target.GetComponent<Rigidbody>());
        inst.start();
        inst.release();
    }
    /// <summary>
    /// Reference-based variant with the same GUID check, but it always plays an unattached one-shot
    /// and stays silent on failure.
    /// </summary>
    public void PlaySfx(SFX sfx)
    {
        if (sfx != null)
        {
            FMOD.Studio.EventDescription eventDescription;
            if (FMODUnity.RuntimeManager.StudioSystem.getEventByID(sfx.eventReference.Guid, out eventDescription) == FMOD.RESULT.OK)
            {
                RuntimeManager.PlayOneShot(sfx.eventReference);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// ALLOWFADEOUT lets the old track fade out after release while the new one starts, so two
    /// tracks can overlap briefly.
    /// </summary>
    public void PlayMusic(EventReference eventRef)
    {
        if (currentMusic.isValid())
        {
            currentMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            currentMusic.release();
        }
        currentMusic = RuntimeManager.CreateInstance(eventRef);
        currentMusic.start();
    }
    public void Stop()
    {
        if (currentMusic.isValid())
        {
            currentMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            currentMusic.release();
        }
    }

    private void OnDestroy()
    {
        if (currentMusic.isValid())
        {
            currentMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            currentMusic.release();
        }
    }
    /// <summary>
    /// Index 0 of musics is used for victory and index 1 for defeat, so the list needs at least two
    /// entries.
    /// </summary>
    public void PlayEndMusic(bool victory)
    {
        PlayMusic(musics[victory ? 0 : 1]);
    }


}
