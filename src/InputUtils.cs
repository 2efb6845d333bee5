/*
 * Turns Unity's touches into TouchInfo objects that also carry each finger's start position and
 * the time spent in its current phase. That extra state lives in a static dictionary keyed by
 * fingerId. It is updated only on the first call in a frame, so several callers in one frame see
 * the same values and deltaTime is added only once. Entries are never removed; they are reused
 * when a finger id returns, and Began resets them.
 */
using System.Collections.Generic;
using UnityEngine;

public static class InputUtils
{
	public delegate void OnTouch(TouchInfo touch);

	public class TouchInfo
	{
		public Vector2 Position;
		public TouchPhase Phase;
		public int FingerId;
		public Vector2 DeltaPosition;
		public Vector2 StartPosition;
		public float PhaseTime;

		public TouchInfo(Vector2 position, TouchPhase phase, int fingerId, Vector2 deltaPosition, Vector2 startPosition, float phaseTime)
		{
			Position = position;
  			Phase = phase;
  			FingerId = fingerId;
  			DeltaPosition = deltaPosition;
			StartPosition = startPosition;
			PhaseTime = phaseTime;
		}

        public TouchInfo(Touch touch, TouchAdditional additional) :
            this(touch.position, touch.phase, touch.fingerId, touch.deltaPosition, additional.StartPosition, additional.PhaseTime)
        {
        }

	    /// <summary>
	    /// Displacement since the touch's Began phase.
	    /// </summary>
	    public Vector2 TotalDeltaPosition
	    {
	        get
	        {
				return Position - StartPosition;
	        }
	    }
	}

	public class TouchAdditional
	{
		public Vector2 StartPosition;
		public float PhaseTime;
		public TouchPhase LastPhase;
	}

	private static int _lastFrameCount = 0;
	private static readonly Dictionary<int, TouchAdditional> _touchAdditionals = new Dictionary<int, TouchAdditional>();

	private static void ProcessTouchAdditionals(int fingerId, TouchPhase phase, Vector2 position)
	{
		if (!_touchAdditionals.ContainsKey(fingerId))
		{
			_touchAdditionals.Add(fingerId, new TouchAdditional());
		}
		if (phase == TouchPhase.Began)
		{
			_touchAdditionals[fingerId].StartPosition = position;
			_touchAdditionals[fingerId].LastPhase = phase;
			_touchAdditionals[fingerId].PhaseTime = 0;
		}
		else
		{
			// Began sets 0, the first frame of a new phase resets to 0, and each repeat adds
			// deltaTime: Moved at 50 frames per second reads 0, 0.02, 0.04.
			if (phase == _touchAdditionals[fingerId].LastPhase)
			{
				_touchAdditionals[fingerId].PhaseTime += Time.deltaTime;
			}
			else
			{
				_touchAdditionals[fingerId].LastPhase = phase;
				_touchAdditionals[fingerId].PhaseTime = 0;
			}
		}
	}

    private static void ProcessTouches(OnTouch onTouch)
    {
		foreach (Touch touch in Input.touches)
		{
			// _lastFrameCount changes only after the loop, so every touch in the frame is
			// processed on that frame's first call.
			if (_lastFrameCount != Time.frameCount)
			{
				ProcessTouchAdditionals(touch.fingerId, touch.phase, touch.position);
			}
			onTouch(new TouchInfo(touch, _touchAdditionals[touch.fingerId]));
		}
		_lastFrameCount = Time.frameCount;
	}

	public static void ForeachTouch(OnTouch onTouch)
	{
		ProcessTouches(onTouch);
	}

	public static TouchInfo[] Touches()
	{
		var list = new List<TouchInfo>();
		// Returns a snapshot array of this frame's touches.
		ForeachTouch(list.Add);
		return list.ToArray();
	}
}
