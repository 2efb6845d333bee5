/// <summary>
/// Player settings held in the single Player table row: sound on or off, current chapter index and
/// Facebook id.
/// </summary>
public class PlayerInfo
{
    public bool SoundIsEnabled;
    public int CurentChapterIndex;
    public string FacebookId;

    public PlayerInfo()
    {}

    public PlayerInfo(bool soundIsEnabled, int curentChapterIndex, string facebookId = "")
    {
        SoundIsEnabled = soundIsEnabled;
        CurentChapterIndex = curentChapterIndex;
        FacebookId = facebookId;
    }
}
