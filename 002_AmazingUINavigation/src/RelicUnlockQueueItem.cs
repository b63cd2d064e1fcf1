/// <summary>
/// Unlock entry that passes relicId to DataCarrier's UnlockRelic when called.
/// </summary>
public class RelicUnlockQueueItem : UnlockQueueItem
{
    public string relicId;

    public override void Unlock()
    {
        Singleton<DataCarrier>.Instance.UnlockRelic(relicId);
    }
}
