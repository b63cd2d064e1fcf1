public class StoryUnlockQueueItem : UnlockQueueItem
{
    /// <summary>
    /// Index in CharacterInfo.stories.
    /// </summary>
    public int storyId;

    public override void Unlock()
    {
        Singleton<DataCarrier>.Instance.UnlockStory(storyId);
    }
}
