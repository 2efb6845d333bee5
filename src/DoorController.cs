/*
 * Slides the child "Door" up by DoorMovingDelta over OpeningTime once the matching key is
 * collected. It slides the door back down when closing and snaps it to an exact end position at
 * each end.
 */
using UnityEngine;

public class DoorController : BaseDoorController {
	public DoorKeyType KeyType;
	public float DoorMovingDelta = 2;
	public float OpeningTime = 1;

	private Transform _door;
	private Vector3 _closedPosition;
	
	// Use this for initialization
	void Start () {
		_door = transform.FindChild ("Door");
		// The world position at Start is the closed reference for both directions.
		_closedPosition = _door.position;
	}
	
	protected override bool CanOpenDoorForCharacter(Vector3 characterPosition)
	{
		return AppModel.LevelModel.CollectedKeys.Contains(KeyType);
	}

	protected override void ProcessDoorsMoving()
	{
		switch (_doorState) {
		case DoorState.Opening:
			_door.Translate(0, DoorMovingDelta * Time.deltaTime / OpeningTime, 0);
			if ((_door.position - _closedPosition).y >= DoorMovingDelta) {
				// This removes the overshoot of the last frame. For example, a delta of 2 with
				// 2.05 travelled translates the door by -0.05.
				_door.Translate(0, DoorMovingDelta - (_door.position - _closedPosition).y, 0);
				_doorState = DoorState.Opened;
			}
			break;

		case DoorState.Closing:
			_door.Translate(0, - DoorMovingDelta  * Time.deltaTime / OpeningTime, 0);
			if ((_door.position - _closedPosition).y <= 0) {
				_door.position = _closedPosition;
				_doorState = DoorState.Closed;
			}
			break;
		}
	}
}
