public class StageUnlockQueueItem : UnlockQueueItem
{
    /// <summary>
    /// Index in CharacterInfo.stages.
    /// </summary>
    public int stageId;

    public override void Unlock()
    {
        Singleton<DataCarrier>.Instance.UnlockStage(stageId);
    }
}
