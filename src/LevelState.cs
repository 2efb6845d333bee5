/// <summary>
/// A plain set of per-level integer counters for pickups and for character and mechanism actions,
/// all starting at zero.
/// </summary>
public class LevelState
{
    public int StarCollected;
    public int LemonCollected;
    public int CherryCollected;
    public int CharacterDied;
    public int CharacterDrowned;
    public int CharacterMoved;
    public int CharacterStoped;
    public int CharacterFly;
    public int CharacterMovedUp;
    public int BridgeActivated;
    public int LiftActivated;
    public int KeyCollected;
}
