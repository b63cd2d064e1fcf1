/*
 * Holds one trait level: the count it needs, its icon and colour, and a polymorphic behaviour
 * reference.
 */
using System;
using UnityEngine;

[Serializable]
public class TraitData {
    public Sprite levelIcon;

    [SerializeReference]
    public TraitBehaviour traitBehaviour;

    public int quantity = 2;
    public Color traitColor = Color.white;
}
