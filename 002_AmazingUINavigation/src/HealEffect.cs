/// <summary>
/// Heals the actor by HealValue, shown as an item heal.
/// </summary>
[System.Serializable]
public class HealEffect : BaseEffect
{
    public float HealValue = 10;

    public override void Apply(Actor actor)
    {
        actor.Heal(HealValue, true, false);
    }
}
