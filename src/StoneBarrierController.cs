using UnityEngine;

/// <summary>
/// Moves a barrier up by MovingDelta over UpMovingTime in local space, pauses, moves it back down
/// over DownMovingTime and pauses again, in a loop. The loop starts after StartPauseTime, and
/// _pauseTimeout holds every pause. A character hit while the barrier is descending and not paused
/// is respawned at WayPoint.
/// </summary>
public class StoneBarrierController : MonoBehaviour {
	public float MovingDelta = 3;
	public float UpMovingTime = 1;
	public float DownMovingTime = 1;
	public float TopPauseTime = 1;
	public float BottomPauseTime = 1;
	public float StartPauseTime;
	public WayPointController WayPoint;
	
	// private values
	private float _pauseTimeout;
	private bool _isMovingUp = true;
	private Vector3 _startPosition;
	
	// Use this for initialization
	void Start () {
		_pauseTimeout = StartPauseTime;
		_startPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if (_pauseTimeout > 0) {
			_pauseTimeout -= Time.deltaTime;
			return;
		}

		// A negative divisor makes the step negative when descending. For example, a delta of 3
		// over 1.5 s moves -2 units per second.
		var dtTranslation = Time.deltaTime * MovingDelta / (_isMovingUp ? UpMovingTime : -DownMovingTime);
		// Clamping keeps the barrier between its start height and start plus MovingDelta, so the
		// end checks below always trigger.
		transform.localPosition = new Vector3 (
			transform.localPosition.x,
			Mathf.Max(_startPosition.y, Mathf.Min(_startPosition.y + MovingDelta, transform.localPosition.y + dtTranslation)),
			transform.localPosition.z);
		
		if (_isMovingUp) {
			if (transform.localPosition.y >= _startPosition.y + MovingDelta) {
				_isMovingUp = false;
				_pauseTimeout = TopPauseTime;
			}
		} else {
			if (transform.localPosition.y <= _startPosition.y) {
				_isMovingUp = true;
				_pauseTimeout = BottomPauseTime;
			}
		}
	}

	void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.GetComponent<CharacterController>() != null &&
		    !_isMovingUp &&
		    _pauseTimeout <= 0) {
			// processing only downing collision
			if (collision.contacts[0].normal.y > 0) {
				WayPoint.SummonCharacter(collision.gameObject.GetComponent<CharacterController>(), SpawnReason.Other);
			}
		}
	}
}
