/*
 * Shows the number of unclaimed achievements on a button. The count is refreshed on Start, on each
 * callback from the achievements manager and whenever the app resumes from pause.
 */
using UnityEngine;

public class SessionMBtnController : MonoBehaviour
{
    private tk2dTextMesh _achievementsCount;
    
    private void Awake()
    {
        _achievementsCount = transform.FindChild("AchievementsCount").GetComponent<tk2dTextMesh>();
        SessionMManager.SetOnAchievementsCountChangedCallback(OnAchievementsCountChanged);
    }

    private void Start()
    {
        OnAchievementsCountChanged();
    }

    private void OnDestroy()
    {
        // Clears the callback so the manager does not call into a destroyed button.
        SessionMManager.SetOnAchievementsCountChangedCallback(null);
    }

    private void OnSessionMBtnClicked()
    {
        SessionMManager.PresentActivity();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Runs only on resume, because pauseStatus is false when the app returns to the
        // foreground.
        if (pauseStatus == false)
        {
            OnAchievementsCountChanged();
        }
    }

    private void OnAchievementsCountChanged()
    {
        var achievementCount = SessionM.GetInstance().GetUnclaimedAchievementCount();
        _achievementsCount.text = achievementCount.ToString();
        _achievementsCount.Commit();
    }
}
