/// <summary>
/// Effect of a trait tier. ApplyBehaviour hooks it to the players and the game when the tier is
/// reached and returns the instance to keep; RemoveBehaviour unhooks it. Each trait overrides both.
/// </summary>
[System.Serializable]
public abstract class TraitBehaviour
{
    public virtual TraitBehaviour ApplyBehaviour()
    {
        return this;
    }

    /// <summary>
    /// Drops the instance from PlayersManager.appliedTraits, so HasTrait finds the tier applied
    /// after it.
    /// </summary>
    public virtual void RemoveBehaviour()
    {
        Singleton<PlayersManager>.Instance.appliedTraits.Remove(this);
    }
}
