/// <summary>
/// Gives the team XpValue experience; PlayersManager applies the XP multiplier.
/// </summary>
[System.Serializable]
public class XpEffect : BaseEffect
{
    public float XpValue = 1;

    public override void Apply(Actor actor)
    {
        Singleton<PlayersManager>.Instance.GetXp(XpValue);
    }
}
