/*
 * Keeps per-level bookkeeping: Awake resets the shared AppModel level state, and Start subscribes
 * to bus events to count deaths, drownings, keys, stars and coins and to track the camera mode.
 * Finishing a level saves its result, adds collected coins to stored money, unlocks following
 * levels, and logs statistics and SessionM actions.
 */
using UnityEngine;

public class LevelController : MonoBehaviour
{
	private void Awake()
	{
		// Set in Awake so fresh state exists before any Start runs and replaces the previous
		// level's.
		AppModel.LevelModel = new LevelModel();
		AppModel.LevelState = new LevelState();
		AppModel.CameraMode = CameraModes.Game;
		AppModel.CurrentWayPoint = null;
	}

	private void Start()
	{
		// These listeners are anonymous and nothing here removes them.
		EventsBus.AddEventListener(typeof (CharacterRestoredEvent), delegate(IEvent @event)
		                                                            	{
		                                                            		var restoredEvent = @event as CharacterRestoredEvent;
		                                                            		// Teleport respawns are not deaths; a water respawn
		                                                            		// counts as both a death and a drowning.
		                                                            		if (restoredEvent.DieReason != SpawnReason.Teleport)
		                                                            			AppModel.LevelState.CharacterDied ++;
		                                                            		if (restoredEvent.DieReason == SpawnReason.Water)
		                                                            			AppModel.LevelState.CharacterDrowned ++;
		                                                            	});
		EventsBus.AddEventListener(typeof (KeyCollectedEvent), delegate(IEvent @event)
		                                                       	{
		                                                       		var keyCollectedEvent = @event as KeyCollectedEvent;
		                                                       		AppModel.LevelModel.CollectedKeys.Add(keyCollectedEvent.KeyType);
		                                                       		AppModel.LevelState.KeyCollected ++;
		                                                       	});
		EventsBus.AddEventListener(typeof (StarGainedEvent), delegate
		                                                     	{
		                                                     		AppModel.LevelModel.CollectedStarsCount++;
		                                                     		AppModel.LevelState.StarCollected ++;
		                                                     	});
		EventsBus.AddEventListener(typeof (CoinCollectedEvent), delegate(IEvent @event)
		                                                        	{
		                                                        		// Every coin adds to CollectedCoins; a Cherry counts
		                                                        		// as cherry, any other type as lemon.
		                                                        		AppModel.LevelModel.CollectedCoins++;
		                                                        		var coinCollectedEvent = @event as CoinCollectedEvent;
		                                                        		if (coinCollectedEvent.Type == CoinController.CoinType.Cherry)
		                                                        			AppModel.LevelState.CherryCollected ++;
		                                                        		else AppModel.LevelState.LemonCollected ++;
		                                                        	});
		EventsBus.AddEventListener(typeof (LevelFinishedEvent), delegate { OnLevelFinished(); });
		EventsBus.AddEventListener(typeof (CameraModeChangedEvent), delegate(IEvent @event) { AppModel.CameraMode = (@event as CameraModeChangedEvent).CameraMode; });
	}

	public void OnLevelFinished()
	{
		// Saves the level as completed with its star total and adds this level's coins to stored
		// money before unlocking and logging.
		GameDbController.Instance.UpdateLocationInfo(new LocationInfo(AppModel.ChapterId, AppModel.LevelId, AppModel.LevelModel.TotalEarnedStars, true));
		GameDbController.Instance.UpdateMoney(GameDbController.Instance.GetMoney() + AppModel.LevelModel.CollectedCoins);
		GameMapManager.UnlockNextLevelsOnFinish(AppModel.ChapterId, AppModel.LevelId);

		Statistic.LogLevelFinished(AppModel.ChapterId, AppModel.LevelId, AppModel.LevelModel.TotalEarnedStars, AppModel.LevelModel.PlayerFails);
		LogFinishActions();
	}

	private void LogFinishActions()
	{
		SessionM.GetInstance().LogAction(Achievements.LevelFinished);
		// Besides LevelFinished, exactly one star action is logged for totals 0 to 5; other totals
		// log none.
		switch (AppModel.LevelModel.TotalEarnedStars)
		{
			case 5:
				SessionM.GetInstance().LogAction(Achievements.LevelSuns5);
				break;
			case 4:
				SessionM.GetInstance().LogAction(Achievements.LevelSuns4);
				break;
			case 3:
				SessionM.GetInstance().LogAction(Achievements.LevelSuns3);
				break;
			case 2:
				SessionM.GetInstance().LogAction(Achievements.LevelSuns2);
				break;
			case 1:
				SessionM.GetInstance().LogAction(Achievements.LevelSuns1);
				break;
			case 0:
				SessionM.GetInstance().LogAction(Achievements.LevelSuns0);
				break;
		}
	}
}
