/// <summary>
/// Holds one game constant: 500 coins, named as the chapter two unlock amount.
/// </summary>
public static class Settings
{
    public const int CoinsToUnlockChapter2 = 500;
}
