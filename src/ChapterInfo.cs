/// <summary>
/// Chapters table row: a chapter's last played level and its GUI zoom value.
/// </summary>
public class ChapterInfo
{
    public int ChapterId;
    public int LastPlayedLevelId;
    public int GUIZoom;

    public ChapterInfo(int chapterId, int lastPlayedLevelId, int guiZoom)
    {
        ChapterId = chapterId;
        LastPlayedLevelId = lastPlayedLevelId;
        GUIZoom = guiZoom;
    }
}
