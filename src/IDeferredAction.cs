/// <summary>
/// Contract for an action whose kind, Remove or Publish, ActionType returns.
/// </summary>
public interface IDeferredAction
{
    DeferredActions ActionType();
}
