/*
 * Periodically forwards gameplay counters to SessionM as action counts. The MonoBehaviour logs a
 * game-start action, registers one tracker, calls Init on each tracker, then runs a coroutine that
 * calls Process on every tracker every five seconds. On destroy it stops the coroutine and runs
 * one more Process before each tracker's OnDestroy. TimeDelayedAchiements keeps the last value it
 * sent for each counter and reports only the growth since then, so each batch sends deltas rather
 * than totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class AchievemntsService : MonoBehaviour
{
    /// <summary>
    /// Trackers are added only in Start, before the Init loop; the coroutine and OnDestroy iterate
    /// this same list.
    /// </summary>
    private readonly List<IAchievement> _achievements = new List<IAchievement>();

    private void Start()
    {
        SessionM.GetInstance().LogAction(Achievements.GameStarted);
        _achievements.Add(new TimeDelayedAchiements());
        foreach (var achievement in _achievements)
        {
            achievement.Init();
        }

        // Started by name string, which is what lets OnDestroy stop it with StopCoroutine using
        // the same string; renaming the method means changing both strings.
        StartCoroutine("ProcessAchievements");
    }

    void OnDestroy()
    {
        StopCoroutine("ProcessAchievements");
        // A last report, so what was done since the previous one is not lost.
        foreach (var achievement in _achievements)
        {
            achievement.Process();
            achievement.OnDestroy();
        }
    }

    private IEnumerator ProcessAchievements()
    {
        while (true)
        {
            // The wait comes before the first Process, so nothing is reported during the first
            // five seconds after Start.
            yield return new WaitForSeconds(5.0f);
            foreach (var achievement in _achievements)
                achievement.Process();
        }
    }
}

public class TimeDelayedAchiements : IAchievement
{
    private int _starCollected;
    private int _lemonCollected;
    private int _cherryCollected;
    private int _characterDied;
    private int _characterDrowned;
    private int _characterMoved;
    private int _characterStoped;
    private int _characterFly;
    private int _characterMovedUp;
    private int _bridgeActivated;
    private int _liftActivated;
    private int _keyCollected;

    /// <summary>
    /// Sends currentValue minus lastSended when the counter has grown; for example, 7 after a
    /// previous 4 logs 3. The stored value is updated even when the counter went down, such as a
    /// level-state reset to 0, so later growth is measured from the lower value.
    /// </summary>
    private void ProcessLogActions(string actionName, int currentValue, ref int lastSended)
    {
        if (currentValue > lastSended)
        {
            SessionM.GetInstance().LogAction(actionName, currentValue - lastSended);
        }
        lastSended = currentValue;
    }

    public void Process()
    {
        ProcessLogActions(Achievements.SunCollected, AppModel.LevelState.StarCollected, ref _starCollected);
        ProcessLogActions(Achievements.LemonCollected, AppModel.LevelState.LemonCollected, ref _lemonCollected);
        ProcessLogActions(Achievements.CherryCollected, AppModel.LevelState.CherryCollected, ref _cherryCollected);
        ProcessLogActions(Achievements.CharacterDied, AppModel.LevelState.CharacterDied, ref _characterDied);
        ProcessLogActions(Achievements.CharacterDrowned, AppModel.LevelState.CharacterDrowned, ref _characterDrowned);
        ProcessLogActions(Achievements.CharacterMoved, AppModel.LevelState.CharacterMoved, ref _characterMoved);
        ProcessLogActions(Achievements.CharacterFly, AppModel.LevelState.CharacterFly, ref _characterFly);
        ProcessLogActions(Achievements.CharacterStoped, AppModel.LevelState.CharacterStoped, ref _characterStoped);
        ProcessLogActions(Achievements.CharacterMovedUp, AppModel.LevelState.CharacterMovedUp, ref _characterMovedUp);
        ProcessLogActions(Achievements.BridgeActivated, AppModel.LevelState.BridgeActivated, ref _bridgeActivated);
        ProcessLogActions(Achievements.LiftActivated, AppModel.LevelState.LiftActivated, ref _liftActivated);
        ProcessLogActions(Achievements.KeyCollected, AppModel.LevelState.KeyCollected, ref _keyCollected);
    }

    public void Init()
    {
    }

    public void OnDestroy()
    {
    }
}
