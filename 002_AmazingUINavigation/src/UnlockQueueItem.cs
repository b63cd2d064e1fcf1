/// <summary>
/// An unlock waiting in UnlockManager.unlocksList to be shown and then granted.
/// </summary>
public abstract class UnlockQueueItem
{
    /// <summary>
    /// Saves the key DataCarrier reads, so the lobby shows the unlock from now on.
    /// </summary>
    public abstract void Unlock();
}
