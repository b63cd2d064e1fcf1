/// <summary>
/// One entry of the relic list: the relic asset, plus its unlock flag and use count loaded from the
/// save by DataCarrier.
/// </summary>
[System.Serializable]
public class RelicInfo
{
    public Relic relic;
    public bool unlocked;
    public int relicUses;
}
