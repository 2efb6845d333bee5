/*
 * Refreshes the collected-coins counter after each coin pickup and shows the counter only in Game
 * camera mode.
 */
using UnityEngine;

public class CoinsViewGUIController : AdvancedBehaviour
{
    public tk2dTextMesh Count;

    private void Awake()
    {
        EventsBus.AddEventListener(typeof(CoinCollectedEvent), @event =>
        {
            // The refresh is queued with a condition that is always true, rather than run inside
            // the event handler.
            AddLoadAction(UpdateCoinsView, () => true);
        });

        EventsBus.AddEventListener(typeof (CameraModeChangedEvent), @event =>
        {
            var cameraMode = ((@event as CameraModeChangedEvent).CameraMode);
            gameObject.SetActive(cameraMode == CameraModes.Game);    
        });
    }

    private void UpdateCoinsView()
    {
        Count.text = AppModel.LevelModel.CollectedCoins.ToString();
        Count.Commit();
    }

    private void Update ()
    {
		
	}
}
