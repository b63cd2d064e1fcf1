/*
 * One named sound entry: an FMOD event and an optional object to attach it to.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;

[System.Serializable]
public class SFX
{
    public string name;
    public EventReference eventReference;
    public GameObject target;
}
