/*
 * Opens a key-locked door built from stacked sprites, one part at a time. The top slides down into
 * the mid part, the mid into the bottom, and the bottom into the holder. Work happens only in the
 * Opening state, which the base trigger sets once the matching key is collected. When a part's top
 * edge drops below the top edge of the next part, it is parented to that part so it rides along in
 * later phases. After the last phase the bottom is hidden and the door becomes Opened.
 */
using UnityEngine;

public class CactusDoorController : BaseDoorController {
	private enum OpeningPhases
	{
		TopPart = 0,
		MidPart = 1,
		BottomPart = 2
	}
	public DoorKeyType KeyType;
	private const float OpeningTime = 1.5f;

	// cache parts
	private tk2dSprite _bottom;
	private tk2dSprite _mid;
	private tk2dSprite _top;
	private tk2dSprite _platformHolder;
	private OpeningPhases _openingPhase;


	// Use this for initialization
	void Start () {
		_bottom = transform.FindChild ("Bottom").GetComponent<tk2dSprite> ();
		_mid = transform.FindChild ("Mid").GetComponent<tk2dSprite> ();
		_top = transform.FindChild ("Top").GetComponent<tk2dSprite> ();
		_platformHolder = transform.FindChild ("Holder").GetComponent<tk2dSprite> ();
	}
	
	protected override bool CanOpenDoorForCharacter(Vector3 characterPosition)
	{
		// The door opens only once a key of this door's KeyType is in the level's collected keys.
		return AppModel.LevelModel.CollectedKeys.Contains(KeyType);
	}

	private void ProcessMovingPart(tk2dSprite part, tk2dSprite nextPart, System.Action onMovingDone)
	{
		// Each part moves at 3 / OpeningTime of its own height per second. With equal heights and
		// a part starting one height above the next, each phase takes about 0.5 s, so the three
		// phases take about 1.5 s.
		part.transform.Translate (0, -part.GetBounds().size.y * Time.deltaTime * 3 / OpeningTime, 0);
		if (part.transform.position.y + part.GetBounds().size.y / 2 <
			    nextPart.transform.position.y + nextPart.GetBounds().size.y / 2) {
			onMovingDone();
		}
	}

	// custom code for opening doors
	protected override void ProcessDoorsMoving()
	{
		if (_doorState != DoorState.Opening) {
			return;
		}

		switch (_openingPhase) {
		case OpeningPhases.TopPart:
			ProcessMovingPart(_top, _mid, () => {
				// Reparenting carries the top down with the mid part in the next phase.
				_top.transform.parent = _mid.transform;
				_openingPhase = OpeningPhases.MidPart;
			});
			break;

		case OpeningPhases.MidPart:
			ProcessMovingPart(_mid, _bottom, () => {
				_mid.transform.parent = _bottom.transform;
				_openingPhase = OpeningPhases.BottomPart;
			});
			break;

		case OpeningPhases.BottomPart:
			ProcessMovingPart(_bottom, _platformHolder, () => {
				_bottom.GetComponent<MeshRenderer>().enabled = false;
				_doorState = DoorState.Opened;
			});
			break;
		}
	}
}
