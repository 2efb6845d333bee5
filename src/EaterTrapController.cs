/*
 * Adds horns and blinking to an EaterController on the same object. Every frame the two horn
 * children slide out in proportion to the eater's current phase. A character entering the trigger
 * sets the eater to Dynamic and starts a six-step blink; leaving sets Opened, so the eater stays
 * up after its next rise.
 */
using System.Collections;
using UnityEngine;

[RequireComponent (typeof (EaterController))]
public class EaterTrapController : AdvancedGameBehaviour
{
    private EaterController _eater;
    private Transform _leftHorn;
    private Transform _rightHorn;
    private Vector3 _leftHornStartPos;
    private Vector3 _rightHornStartPos;
    private static readonly Vector2 HornsMovingDelta = new Vector2(0.45f, 0.45f);
    private int _eaterEyeyesPhase;
    private float _stateTimeout;

    public float StartMovingTimeout;

    private void Awake()
    {
        _eater = GetComponent<EaterController>();
        _leftHorn = transform.FindChildByName("LeftHorn");
        _rightHorn = transform.FindChildByName("RightHorn");
        _leftHornStartPos = _leftHorn.transform.localPosition;
        _rightHornStartPos = _rightHorn.transform.localPosition;
        // Read in Awake, so only a value set before Awake delays the animation; the coroutine is
        // started by name, so renaming OnTimeoutEnded breaks it.
        if (StartMovingTimeout > 0)
        {
            animation.playAutomatically = false;
            animation.Stop();
            StartCoroutine("OnTimeoutEnded");
        }
    }

    private void ProcessEaterHorns()
    {
        switch (_eater.CurrentPosition)
        {
            // Horns grow out over the top pause, e.g. TopPauseTime 1 with 0.25 s left gives 0.75,
            // and shrink back over the bottom pause; outside Dynamic a top pause still at full
            // length leaves them where they were.
            case EaterController.EaterPosition.WaitInTop:
                if (_eater.EaterState == EaterController.EaterStates.Dynamic ||
					_eater.PauseLeftTime < _eater.TopPauseTime)
                    SetHornsPositions((_eater.TopPauseTime - _eater.PauseLeftTime) / _eater.TopPauseTime);
                break;
            case EaterController.EaterPosition.WaitInBottom:
                SetHornsPositions(_eater.PauseLeftTime / _eater.BottomPauseTime);
                break;
            case EaterController.EaterPosition.MovingDown:
                SetHornsPositions(1);
                break;
            case EaterController.EaterPosition.MovingUp:
                SetHornsPositions(0);
                break;
        }
    }

    private void SetHornsPositions(float showPercent)
    {
        // Fraction 1 moves the left horn by (-0.45, 0.45) and the right by (0.45, 0.45).
        _leftHorn.localPosition = _leftHornStartPos + new Vector3(-showPercent * HornsMovingDelta.x, showPercent * HornsMovingDelta.y);
        _rightHorn.localPosition = _rightHornStartPos + new Vector3(showPercent * HornsMovingDelta.x, showPercent * HornsMovingDelta.y);
    }

    private void Update()
    {
        ProcessEaterHorns();

        if (_eaterEyeyesPhase <= 0)
            return;

        _stateTimeout -= Time.deltaTime;
        if (_stateTimeout > 0)
            return;

        // Trace from phase 6: even phases close the eyes for TopPauseTime/10, odd ones open them
        // for TopPauseTime/3, so three blinks run and the eyes end open at phase 0.
        var eyesClosed = _eaterEyeyesPhase % 2 == 1;
        _stateTimeout = eyesClosed ? _eater.TopPauseTime / 3f : _eater.TopPauseTime / 10f;
        _eaterEyeyesPhase--;
        _eater.SetEayesClosed(!eyesClosed);
    }

    private IEnumerator OnTimeoutEnded()
    {
        yield return new WaitForSeconds(StartMovingTimeout);
        animation.Play();
    }

	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<CharacterController>() != null)
		{
			_eater.EaterState = EaterController.EaterStates.Dynamic;
			_eaterEyeyesPhase = 6;
			// A zero timeout makes the first blink step run on the next Update.
			_stateTimeout = 0;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.GetComponent<CharacterController>() != null)
		{
			_eater.EaterState = EaterController.EaterStates.Opened;
		}
	}
}
