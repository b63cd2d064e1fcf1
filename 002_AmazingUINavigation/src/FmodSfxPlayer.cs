/*
 * Plays the configured FMOD event attached to this object through AudioManager.
 */
using FMODUnity;
using UnityEngine;

public class FmodSfxPlayer : MonoBehaviour
{
    public EventReference eventReference;
    public void Play()
    {
        AudioManager.Instance.PlayAttachedAndRelease(eventReference, gameObject);
    }
}
