/// <summary>
/// Serializable pairing of a StatusEnum stat with a modifier key string.
/// </summary>
[System.Serializable]
public class UpgradePerStatData
{
    public StatusEnum Status;
    public string modifierKey;
}
