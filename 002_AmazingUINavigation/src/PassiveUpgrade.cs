/*
 * Holds an upgrade with its level; MaxLevel is true at or above maxLevel.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PassiveUpgrade
{
    public Upgrade upgrade;
    public int currentLevel;
    public int maxLevel;
    public bool MaxLevel()
    {
        return currentLevel >= maxLevel;
    }

}
