/// <summary>
/// Scene names: the main menu, and chapter maps built as Chapter{id}Map.
/// </summary>
public static class Scenes
{
    public const string MainMenuScene = "MainMenuScene";

    public static string ChapterMapScene(int chapterId)
    {
        return "Chapter" + chapterId + "Map";
    }
}
