/// <summary>
/// Holds string constants that name game events: game start, level finish, level sun counts from
/// five down to zero, lemon, cherry, sun and key pickups, character death, drowning, moving,
/// stopping, flying and moving up, and bridge and lift activation. Each value is the snake-case
/// form of its constant's name, and as const each is compiled into the code that reads it.
/// </summary>
public static class Achievements
{
    public const string GameStarted = "game_started";

    // levels
    public const string LevelFinished = "level_finished";
    public const string LevelSuns5 = "level_suns_5";
    public const string LevelSuns4 = "level_suns_4";
    public const string LevelSuns3 = "level_suns_3";
    public const string LevelSuns2 = "level_suns_2";
    public const string LevelSuns1 = "level_suns_1";
    public const string LevelSuns0 = "level_suns_0";

    public const string LemonCollected = "lemon_collected";
    public const string CherryCollected = "cherry_collected";
    public const string CharacterDied = "character_died";
    public const string CharacterDrowned = "character_drowned";
    public const string SunCollected = "sun_collected";

    public const string CharacterMoved = "character_moved";
    public const string CharacterStoped = "character_stoped";

    public const string CharacterFly = "character_fly";
    public const string CharacterMovedUp = "character_moved_up";

    public const string BridgeActivated = "bridge_activated";
    public const string LiftActivated = "lift_activated";

    public const string KeyCollected = "key_collected";
}
