/*
 * Shows the suns collected during a level, playing an effect for each newly gained one. It also
 * plays a one-time loss effect for the perfect and good bonus suns when a character restore leaves
 * them unearned. The view is shown only in Game camera mode.
 */
using UnityEngine;

public class SunsViewGUIController : AdvancedBehaviour
{
    public GameObject Sun1;
    public GameObject Sun2;
    public GameObject Sun3;
    public GameObject PerfectGameSun;
    public GameObject GoodGameSun;

    private bool _perfectLoosed;
    private bool _goodLoosed;
    private int _lastActiveCount;

    private void Awake()
    {
        // All three start hidden so that Start reveals exactly the suns already collected.
        Sun1.SetActive(false);
        Sun2.SetActive(false);
        Sun3.SetActive(false);
    }

    private void Start()
    {
        UpdateSunsActive();
        EventsBus.AddEventListener(typeof(StarGainedEvent), @event => AddLoadAction(UpdateSunsActive, () => true));
        EventsBus.AddEventListener(typeof(CharacterRestoredEvent), PlayRemoveSunAnimation);
        EventsBus.AddEventListener(typeof(CameraModeChangedEvent), @event => gameObject.SetActive(((@event as CameraModeChangedEvent).CameraMode == CameraModes.Game)));
    }

    private void PlayRemoveSunAnimation(IEvent @event)
    {
        // Each flag makes its loss effect play once per level; for example, the perfect effect
        // plays on the restore that brings PlayerFails to 2, and the good effect on the one that
        // brings it to 4.
        if (!_perfectLoosed && !AppModel.LevelModel.PerfectStarEarned)
        {
            _perfectLoosed = true;
            PlaySunEffect(PerfectGameSun);
        }

        if (!_goodLoosed && !AppModel.LevelModel.GoodStarEarned)
        {
            _goodLoosed = true;
            PlaySunEffect(GoodGameSun);
        }
    }

    private void PlaySunEffect(GameObject sun)
    {
        sun.animation.Play();
    }

    private void UpdateSunsActive()
    {
        var activeCount = AppModel.LevelModel.CollectedStarsCount;

        // Only the suns between the last shown count and the current one are activated, so going
        // from 1 to 3 activates Sun2 and Sun3 and plays the effect for each. Counts above 3 match
        // no case and do nothing.
        for (int i = _lastActiveCount + 1; i <= activeCount; i++)
        {
            switch (i)
            {
                case 1:
                    Sun1.SetActive(true);
                    PlaySunEffect(Sun1);
                    break;

                case 2:
                    Sun2.SetActive(true);
                    PlaySunEffect(Sun2);
                    break;

                case 3:
                    Sun3.SetActive(true);
                    PlaySunEffect(Sun3);
                    break;
            }
        }

        _lastActiveCount = activeCount;
    }
}
