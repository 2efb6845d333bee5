using UnityEngine;

/// <summary>
/// Opens a pair of gates by sliding them horizontally in opposite directions. Each gate travels
/// GatesMovingDelta over OpeningTime. A character triggers opening only when approaching from an
/// allowed side. The left gate's offset from its closed position measures progress for both gates,
/// and at each end both are corrected by the overshoot.
/// </summary>
public class GatewayController : BaseDoorController {
	public bool OpenFromTop = true;
	public bool OpenFromBottom = true;
	public float GatesMovingDelta = 1.5f;
	public float OpeningTime = 1;
	
	private Transform _leftGate;
	private Transform _rightGate;
	private Vector3 _leftGateClosedPosition;
	
	// Use this for initialization
	void Start () {
		_leftGate = transform.FindChild ("LeftGate");
		_rightGate = transform.FindChild ("RightGate");
		_leftGateClosedPosition = _leftGate.position;
	}
	
	protected override bool CanOpenDoorForCharacter(Vector3 characterPosition)
	{
		// A character at exactly the gateway's height matches neither side and does not open it.
		return (OpenFromTop && characterPosition.y > transform.position.y)
			|| (OpenFromBottom && characterPosition.y < transform.position.y);
	}
	
	protected override void ProcessDoorsMoving()
	{
		if (_doorState != DoorState.Closing && _doorState != DoorState.Opening) {
			return;
		}
		var isOpening = _doorState == DoorState.Opening;
		
		var delta = (isOpening ? 1 : -1) * GatesMovingDelta  * Time.deltaTime / OpeningTime;
		_leftGate.Translate( - delta, 0, 0);
		_rightGate.Translate(delta, 0, 0);
		
		var xTranslate = (_leftGateClosedPosition - _leftGate.position).x;
		if ((isOpening && xTranslate >= GatesMovingDelta) || (!isOpening && xTranslate <= 0)) {
			// This takes off the overshoot of the final frame. For example, opening with a delta
			// of 1.5 and a measured 1.56 gives 0.06, which moves the left gate back and the right
			// gate by -0.06. Closing at -0.03 gives -0.03.
			var normalizeDelta = xTranslate - (isOpening ? GatesMovingDelta : 0);
			
			_leftGate.Translate(normalizeDelta, 0, 0);
			_rightGate.Translate(-normalizeDelta, 0, 0);
			
			_doorState = isOpening ? DoorState.Opened : DoorState.Closed;
		}
	}
}
