/*
 * Serializable data for one tip: title, text, image and image offset.
 */
using UnityEngine;

[System.Serializable]
public class TipData
{
    public string title;
    public string tip;
    public Sprite print;
    public Vector2 printPositionOffset;
}
