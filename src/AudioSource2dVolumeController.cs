/*
 * Sets the sibling AudioSource's volume each frame from the listener's distance in the XY plane:
 * MaxVolume nearer than FromDistance, silence beyond ToDistance, and a power curve between.
 */
using UnityEngine;

public class AudioSource2dVolumeController : MonoBehaviour {

    public float MaxVolume = 1f;

    public float FromDistance;

    public float ToDistance = 50f;

    public float PowValue = 2f;

    private float _delta;

    private Transform _sourceTransform;

    private Transform _listenerTransform;

    private float _volumeControlDistance;

    private AudioSource _audio;

    private void Awake()
    {
        _sourceTransform = transform;
        _listenerTransform = ((AudioListener)FindObjectOfType(typeof(AudioListener))).transform;
        _audio = audio;
        // Computed once, so later changes to the distances move the thresholds but not the falloff
        // span.
        _volumeControlDistance = ToDistance - FromDistance;
    }

    private void Update()
    {
        _delta = ((Vector2)_listenerTransform.position - (Vector2)_sourceTransform.position).magnitude;
        
        if (_delta < FromDistance)
        {
            _audio.volume = MaxVolume;
            return;
        }

        if (_delta > ToDistance)
        {
            _audio.volume = 0;
            return;
        }

        // Example: FromDistance 0, ToDistance 50, PowValue 2 and distance 25 give MaxVolume times
        // 0.5 squared, a quarter of MaxVolume.
        _audio.volume = MaxVolume*Mathf.Pow(1 - (_delta - FromDistance)/_volumeControlDistance, PowValue);
    }
}
