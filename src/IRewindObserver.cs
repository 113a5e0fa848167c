/// <summary>
/// Anything that returns to its starting state when the rewind event is raised.
/// </summary>
public interface IRewindObserver
{
    void Rewind();
}
