using UnityEngine;

/// <summary>
/// Moves the rigidbody along a chain of relative offsets, one leg per MoveDeltas entry, then back
/// to the starting position, and repeats. Each leg runs at MovingSpeed, with PauseTimeOnPoint at
/// every point. GetNextPosition picks the next target, and StartMoving times the leg. Update steps
/// along the leg and then snaps to its end.
/// </summary>
public class LinearObjectMover : MonoBehaviour {
	public float PauseTimeOnPoint;
	public float MovingSpeed = 1;
	public Vector2[] MoveDeltas;

	private Vector3 _basePosition;
	private Vector2 _startPosition;
	private Vector2 _nextPosition;
	private float _movingTime;
	private float _startMovingTime;
	private float _pauseTimeout;
	private int _currentDeltaIndex;

	private void GetNextPosition()
	{
		_startPosition = rigidbody.position;
		if (_currentDeltaIndex >= MoveDeltas.Length) {
			_nextPosition = _basePosition;
			_currentDeltaIndex = 0;
		}
		else {
			// Targets build on each other. From (0,0), the deltas (2,0) and (0,1) give (2,0) and
			// then (2,1), and then the object returns to (0,0).
			_nextPosition = (Vector2)rigidbody.position + MoveDeltas[_currentDeltaIndex];
			_currentDeltaIndex++;
		}
	}

	private void StartMoving()
	{
		_startMovingTime = Time.time;
		// Duration is distance divided by speed. For example, 2 units at speed 1 take 2 s.
		_movingTime = (_startPosition - _nextPosition).magnitude / MovingSpeed;
	}

	// Use this for initialization
	void Start () {
		_basePosition = rigidbody.position;
		GetNextPosition ();
		StartMoving ();
	}
	
	// Update is called once per frame
	void Update () {
		if (_pauseTimeout > 0) {
			_pauseTimeout -= Time.deltaTime;
			if(_pauseTimeout <= 0)
			{
				StartMoving();
			}
			else {
				return;
			}
		}
		if (Time.time < _startMovingTime + _movingTime) {
			rigidbody.position += (Vector3)(_nextPosition - _startPosition) * Time.deltaTime / _movingTime;
		} else {
			// The object snaps to the exact target while keeping its current z.
			rigidbody.position = new Vector3(_nextPosition.x, _nextPosition.y, rigidbody.position.z);
			GetNextPosition();
			_pauseTimeout = PauseTimeOnPoint;
			// With no pause set, the next leg starts in the same frame.
			if(_pauseTimeout <= 0)
			{
				StartMoving();
			}
		}
	}
}
