using UnityEngine;

/// <summary>
/// A passive item offered on level-up. Each level taken applies statusUpgrade to the player once
/// more and raises the matching entry of player.passiveUpgrades.
/// </summary>
[CreateAssetMenu(fileName = "Upgrade", menuName = "ScriptableObjects/Upgrade", order = 1)]
public class Upgrade : ScriptableObject
{
    public string upgradeName;
    public string description;
    public Sprite upgradeImage;
    public Sprite upgradeImageSec;
    public Color color = Color.white;

    [Header("Levels")]
    public int maxLevel;
    public int currentLevel;

    [Header("Status")]
    public StatusUpgrade statusUpgrade = new StatusUpgrade();

    public virtual void ApplyUpgrade(Player player)
    {
        PassiveUpgrade passive = player.passiveUpgrades.Find(p => p.upgrade == this);
        if (passive != null)
        {
            if (passive.MaxLevel()) return;
            passive.currentLevel++;
        }

        // A clone per level, so each level keeps its own modifier keys.
        if (statusUpgrade != null && statusUpgrade.Upgrades.Count > 0)
        {
            ((StatusUpgrade)statusUpgrade.Clone()).ApplyStatusBuff(player);
        }

        if (passive != null) player.onUpdateUpgrades?.Invoke(passive);
    }
}
