/*
 * Fills in the end-of-level result view. It plays the sound and writes the coin count, then, once
 * the view's animation stops, shows the earned suns and may offer a share. The share offer appears
 * at most once per local calendar day and sits over whichever bonus sun slot is missing.
 */
using System;
using UnityEngine;

public class ResultViewController : AdvancedBehaviour
{
    public GameObject[] CollectedSuns;
    public GameObject[] BonusSuns;
    public tk2dTextMesh CollectedFruits;
    
    public GameObject FbView;

    private void Start()
    {
        audio.Play();

        CollectedFruits.text = AppModel.LevelModel.CollectedCoins + " x";

        // ShowSuns is queued until the view's animation has finished playing.
        AddLoadAction(ShowSuns, () => !animation.isPlaying);
    }

    private void ShowSuns()
    {
        CollectedSuns[0].SetActive(AppModel.LevelModel.CollectedStarsCount >= 1);
        CollectedSuns[1].gameObject.SetActive(AppModel.LevelModel.CollectedStarsCount >= 2);
        CollectedSuns[2].gameObject.SetActive(AppModel.LevelModel.CollectedStarsCount >= 3);
        // Slot 1 is the perfect bonus and slot 0 is the good bonus.
        BonusSuns[1].SetActive(AppModel.LevelModel.PerfectStarEarned);
        BonusSuns[0].SetActive(AppModel.LevelModel.GoodStarEarned);

        ShowFBAskIfNeed();
    }

    public void ShowFBAskIfNeed()
    {
        if (!CanShareFB())
        {
            return;
        }

        // The offer shows only when the perfect star is missing. With 3 fails, good is earned and
        // perfect is not, so the offer is placed over slot 1.
        FbView.SetActive(!AppModel.LevelModel.PerfectStarEarned);

        if (!AppModel.LevelModel.GoodStarEarned)
        {
            FbView.transform.localPosition = BonusSuns[0].transform.localPosition;
        }
        else if(!AppModel.LevelModel.PerfectStarEarned)
        {
            FbView.transform.localPosition = BonusSuns[1].transform.localPosition;
        }
    }

    private bool CanShareFB()
    {
        if (!PlayerPrefs.HasKey(IntegrationSettings.LastAskDateKey))
        {
            return true;
        }

        // The date saved by the share callback is parsed with the current culture and compared
        // with today by local date only.
        var lastAskDate = DateTime.Parse(PlayerPrefs.GetString(IntegrationSettings.LastAskDateKey));

        return DateTime.Now.Date != lastAskDate.Date;
    }
}
