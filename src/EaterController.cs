/*
 * Drives the Top child up and down in a repeating cycle by playing one Animation clip forward or
 * backward, at a speed that makes each move last UpMovingTime or DownMovingTime, with TopPauseTime
 * and BottomPauseTime pauses between moves. Update either counts down a pause and then starts the
 * next move, or clamps the top part, drags the stop collider and back tile along, and once the
 * clip stops flips direction and starts a pause. Character collisions the top part reports while
 * falling count as a fail. EaterState can hold the eater open at the top or closed at the bottom.
 */
using System.Collections.Generic;
using UnityEngine;

public class EaterController : AdvancedGameBehaviour
{
    public enum EaterPosition
    {
        WaitInTop,
        WaitInBottom,
        MovingUp,
        MovingDown
    }
    public enum EaterStates
    {
        Dynamic,
        Closed,
        Opened
    }

    public float UpMovingTime = 1f;
    public float DownMovingTime = 1f;
    public float TopPauseTime = 1f;
    public float BottomPauseTime = 1f;
	public float StartPauseTime = 0f;

	public AudioClip CloasingSound;
    public AudioClip HitCharacterSound;
    private AudioSource _auido;
    private ActiveEaterPartController _topPart;
    private Animation _bottomPart;
    private tk2dTiledSprite _tiledBack;
    private tk2dSprite _leftEye;
    private tk2dSprite _rightEye;
    private Transform _stopCollider;
    public const float MovingDelta = 3;
    /// <summary>
    /// Back tile height per unit of rise: a top part 1.5 units above its start gives a tile height
    /// of 72.
    /// </summary>
    public const float TiledPixelFor1Metr = 48;
    public const float AvailableMovingError = 0.001f;
    private bool _isMovingUp = true;
    private float _pauseTimeout;
    private bool _restingClosed;
    private Vector3 _startPosition;
    public EaterStates EaterState;
    public List<EaterSettings> ExchangeableEaterSettings;
    private string _clipName;

    private void Awake()
    {
        _auido = transform.FindChild("AudioSource").audio;
        _topPart = transform.FindChild("Top").GetComponent<ActiveEaterPartController>();
        _bottomPart = transform.FindChild("Bottom").animation;
        _tiledBack = transform.FindChild("BackTile").GetComponent<tk2dTiledSprite>();
        _leftEye = _topPart.transform.FindChild("LeftEye").GetComponent<tk2dSprite>();
        _rightEye = _topPart.transform.FindChild("RightEye").GetComponent<tk2dSprite>();
        _stopCollider = transform.FindChild("StopCollider").transform;
    }

    private void Start()
    {
        _topPart.OnCharacterCollison += OnCharacterCollision;
        
        _pauseTimeout = StartPauseTime;
        _startPosition = _topPart.transform.localPosition;
        SetEayesClosed(false);

        _clipName = _topPart.animation.clip.name;
        
        // A zero start pause begins rising at once; otherwise Update starts the first rise when
        // the pause runs out. Speed is clip length over move time, so a 2 s clip with UpMovingTime
        // 0.5 plays at speed 4.
        if (_pauseTimeout <= 0)
        {
            _topPart.animation[_clipName].speed = _topPart.animation[_clipName].length / UpMovingTime;
            _topPart.animation.Play();
        }
    }

    public float PauseLeftTime
    {
        get { return _pauseTimeout; }
    }

	/// <summary>
	/// After a rise _isMovingUp is already false, so a running pause then means WaitInTop; after a
	/// fall it is true, so a running pause means WaitInBottom.
	/// </summary>
	public EaterPosition CurrentPosition
    {
        get { return _isMovingUp ? (_pauseTimeout > 0 ? EaterPosition.WaitInBottom : EaterPosition.MovingUp) : (_pauseTimeout > 0 ? EaterPosition.WaitInTop : EaterPosition.MovingDown); }
    }

    private void OnCharacterCollision(Collision collision)
    {
        // Only a fall in progress counts, and only when the first contact's normal has a positive
        // y; each such hit adds one player fail and hands the character to the current waypoint.
        if (!_isMovingUp && _pauseTimeout <= 0 && collision.contacts[0].normal.y > 0)
        {
			PlaySound(HitCharacterSound);
			AppModel.LevelModel.PlayerFails ++;
            AppModel.CurrentWayPoint.SummonCharacter(collision.gameObject.GetComponent<CharacterController>(), SpawnReason.Eater);
        }
    }

    public void SetEayesClosed(bool value)
    {
        _leftEye.gameObject.SetActive(value);
        _rightEye.gameObject.SetActive(value);
    }

    private void PlaySound(AudioClip clip, bool loop = false)
    {
        if (!loop && _auido.isPlaying)
            return;
        _auido.clip = clip;
        _auido.loop = loop;
        _auido.Play();
    }

    private void Update()
    {
        if (_pauseTimeout > 0)
        {
            _pauseTimeout -= Time.deltaTime;
            if (_pauseTimeout <= 0)
            {
                // When the pause ends the eyes reopen, timing is rotated before a rise, and the
                // clip plays from its start forward for a rise or from its end backward for a
                // fall: length 2 with DownMovingTime 1 gives speed -2 starting at time 2.
                SetEayesClosed(false);
                if (_isMovingUp)
                {
                    ChangeEaterSettingsIfNeed();
                }
                _topPart.animation[_clipName].speed = _isMovingUp ? (_topPart.animation[_clipName].length) / UpMovingTime : -(_topPart.animation[_clipName].length) / DownMovingTime;
                _topPart.animation[_clipName].time = _isMovingUp ? 0 : _topPart.animation[_clipName].length;
                _topPart.animation.Play();
            }
            return;
        }

        var yPos = _topPart.transform.localPosition.y;

        if (yPos < _startPosition.y)
            _topPart.transform.localPosition = _startPosition;
        else if (yPos > _startPosition.y + MovingDelta)
            _topPart.transform.localPosition = _startPosition + new Vector3(0, MovingDelta);

        _stopCollider.transform.localPosition = new Vector3(_stopCollider.transform.localPosition.x, yPos, _stopCollider.transform.localPosition.z);
        _tiledBack.dimensions = new Vector2(_tiledBack.dimensions.x, TiledPixelFor1Metr * (_topPart.transform.localPosition.y - _startPosition.y));

        if (_topPart.animation.isPlaying)
            return;

        if (_isMovingUp)
        {
            // Opened holds the eater at the top with no pause; this return repeats every frame
            // until the state changes, then the normal top pause begins.
            if (EaterState == EaterStates.Opened)
                return;
            _pauseTimeout = TopPauseTime;
        }
        else
        {
            if (!_restingClosed)
                PlaySound(CloasingSound);
            SetEayesClosed(true);
            // A closed eater stays at the bottom with eyes shut and no further cycle; its closing
            // sound plays once, on arrival.
            _restingClosed = EaterState == EaterStates.Closed;
            if (_restingClosed)
                return;
            _pauseTimeout = BottomPauseTime;
            _bottomPart.Play();
        }
        // The flip comes after the pause is set, which is what CurrentPosition relies on.
        _isMovingUp = !_isMovingUp;
    }

    /// <summary>
    /// Rotates the settings queue: with list [A, B] and current timing C it applies A and leaves
    /// [B, C]; a null or empty list keeps the timing. Runs only as a bottom pause ends, so the new
    /// UpMovingTime already shapes that rise.
    /// </summary>
    private void ChangeEaterSettingsIfNeed()
    {
        if (ExchangeableEaterSettings == null || ExchangeableEaterSettings.Count == 0)
        {
            return;
        }
        var settings = new EaterSettings(UpMovingTime, DownMovingTime, TopPauseTime, BottomPauseTime, StartPauseTime);
        UpMovingTime = ExchangeableEaterSettings[0].UpMovingTime;
        DownMovingTime = ExchangeableEaterSettings[0].DownMovingTime;
        TopPauseTime = ExchangeableEaterSettings[0].TopPauseTime;
        BottomPauseTime = ExchangeableEaterSettings[0].BottomPauseTime;
        StartPauseTime = ExchangeableEaterSettings[0].StartPauseTime;

        ExchangeableEaterSettings.RemoveAt(0);
        ExchangeableEaterSettings.Add(settings);
    }

    private void OnDestroy()
    {
        _topPart.OnCharacterCollison -= OnCharacterCollision;
    }

    /// <summary>
    /// True only once a Closed eater has come down to within AvailableMovingError of its start
    /// height; setting false returns to Dynamic, not Opened.
    /// </summary>
    public bool IsClosed
    {
        get { return EaterState == EaterStates.Closed && _topPart.transform.localPosition.y <= _startPosition.y + AvailableMovingError; }
        set { EaterState = value ? EaterStates.Closed : EaterStates.Dynamic; }
    }

    /// <summary>
    /// If waiting at the bottom, the rest of that pause is skipped and the next Update goes
    /// straight to resting closed without another rise; in any other phase the cycle runs on until
    /// the next arrival at the bottom.
    /// </summary>
    public void Close()
    {
        IsClosed = true;
        if (_isMovingUp && _pauseTimeout > 0)
        {
            _isMovingUp = false;
            _pauseTimeout = 0;
        }
    }

    public void SetUp(EaterSettings settings)
    {
        UpMovingTime = settings.UpMovingTime;
        DownMovingTime = settings.DownMovingTime;
        TopPauseTime = settings.TopPauseTime;
        BottomPauseTime = settings.BottomPauseTime;
        StartPauseTime = settings.StartPauseTime;
    }
}
