/// <summary>
/// Contract for objects with one Interact method taking an integer index.
/// </summary>
public interface IInteractable
{
    public void Interact(int index);
}
