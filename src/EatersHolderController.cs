using UnityEngine;

/// <summary>
/// Rotates a holder that carries up to four eaters, running a fixed cycle. It waits
/// EaterPeriodsToRotate full cycles of the current eater, then calls Close on every eater and waits
/// until each reports IsClosed. It then turns by RotatingAngle over RotatingTime, snaps to an exact
/// multiple of that angle, reopens the eaters and makes the next eater current. The _timeout field
/// serves both the waiting phase and the rotation.
/// </summary>
public class EatersHolderController : AdvancedGameBehaviour { 
	private enum EaterHolderState
	{
		WaitingCurrentEater = 0, // waiting current eater work complete
		WaitingEatersFinish = 1, // waiting current eaters complete his totray work for rotating
		Rotating = 2
	}
	public int EaterPeriodsToRotate = 3; // current eater periods for rotate
	public float RotatingTime = 2; // for x seconds
	public float RotatingAngle = 90; // angle in grad
	public bool RotateClockwise = true;

    public EaterController[] Eaters = new EaterController[4]; // not more that 4, because of 90deg angle to rotation

	private EaterHolderState _currentState;
	private int _currentEaterIndex;

	private float _timeout;

	// Use this for initialization
    private void Awake () {
		// Called in Awake, this reads Eaters[0], so that slot must already be assigned in the
		// inspector.
		SetupRotateTimeout ();
	}

	private EaterController CurrentEater{
		get {
			return Eaters [_currentEaterIndex];
		}
	}

	private void SetupRotateTimeout()
	{
		var periodTime = CurrentEater.BottomPauseTime + CurrentEater.TopPauseTime + CurrentEater.UpMovingTime + CurrentEater.DownMovingTime;
		// For example, pauses of 1 s and 1 s with moves of 0.5 s and 0.5 s make a 3 s period, and
		// 3 periods give a 9 s wait.
		_timeout = periodTime * EaterPeriodsToRotate;
	}

	private void SetNextActiveEater()
	{
		_currentEaterIndex++;
		if (_currentEaterIndex >= Eaters.Length) {
			_currentEaterIndex = 0;
		}
		SetupRotateTimeout ();
	}

	// Update is called once per frame
	void Update () {
		switch (_currentState) {
		case EaterHolderState.WaitingCurrentEater:
			_timeout -= Time.deltaTime;
			if (_timeout <= 0) {
				_currentState = EaterHolderState.WaitingEatersFinish;
				foreach(var eater in Eaters)
				{
					eater.Close();
				}
			}
			break;

		case EaterHolderState.WaitingEatersFinish:
			// Array.Find returns null only when no eater is still open.
			var notClosedEater = System.Array.Find(Eaters, (EaterController eater) => !eater.IsClosed);
			if (notClosedEater == null) {
				_currentState = EaterHolderState.Rotating;
				_timeout = RotatingTime;
			}
			break;

		case EaterHolderState.Rotating:
			if (_timeout > 0) {
				_timeout -= Time.deltaTime;
				// The angle is converted to radians, with a negative sign for clockwise, and
				// spread over RotatingTime.
				transform.RotateAroundLocal(Vector3.forward, RotatingAngle * Mathf.PI / 180 * Time.deltaTime * (RotateClockwise ? -1 : 1) / RotatingTime);
			} else {
				var rotation = transform.eulerAngles.z;
				// Snapping removes drift between frames. For example, 88.7 degrees with a 90
				// degree step rounds to 90.
				transform.eulerAngles = new Vector3(0, 0, RotatingAngle * Mathf.Round(rotation / RotatingAngle));
				foreach(var eater in Eaters)
				{
					eater.IsClosed = false;
				}
				_currentState = EaterHolderState.WaitingCurrentEater;
				SetNextActiveEater();
			}
			break;
		}
	}
}
