/// <summary>
/// A trigger the player can interact with: automatic ones act on entry, the others on Space.
/// </summary>
public interface IInteractableTrigger
{
    bool AutoInteract { get; }
}
