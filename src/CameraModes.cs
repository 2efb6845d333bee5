/// <summary>
/// Lists two camera modes, Game and View, numbered zero and one.
/// </summary>
public enum CameraModes
{
    Game,
    View
}
