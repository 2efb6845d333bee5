/// <summary>
/// Contract for a task advanced by Update calls and polled through IsDone.
/// </summary>
public interface ITask
{
    void Update();

    bool IsDone { get; }
}
