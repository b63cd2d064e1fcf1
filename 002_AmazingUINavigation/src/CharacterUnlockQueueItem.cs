/// <summary>
/// Queue entry whose Unlock asks DataCarrier to unlock the stored character.
/// </summary>
public class CharacterUnlockQueueItem : UnlockQueueItem
{
    public CharacterEnum character;

    public override void Unlock()
    {
        Singleton<DataCarrier>.Instance.UnlockCharacter(character);
    }
}
