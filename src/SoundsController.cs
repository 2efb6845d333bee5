using System.Collections.Generic;

using UnityEngine;
using System;

/// <summary>
/// Component that controls playing clips of the controlled main clip in random order
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundsController : MonoBehaviour
{

    [SerializeField]
    public List<SoundInfo> Sounds;

    private AudioSource _audio;
    private bool _clipStartDelayed;
    private int _totalClipsWeight;

    /// <summary>
    /// Period in seconds of playing delayed clips interval (from)
    /// </summary>
    public float MinPlayPeriod = 1f;
    /// <summary>
    /// Period in seconds of playing delayed clips interval (to)
    /// </summary>
    public float MaxPlayPeriod = 10f;

    /// <summary>
    /// Builds consecutive weight ranges. Example: weights 3, 1, 2 give starts 0, 3, 4 and a total
    /// of 6.
    /// </summary>
    void Awake() {
        _audio = audio;
        _totalClipsWeight = 0;
        Sounds.ForEach(info => {
            info.WeightInRow = _totalClipsWeight;
            _totalClipsWeight += info.Weight;
        });
    }

    void Update() {
        if (_audio.isPlaying) {
            _clipStartDelayed = false;
            return;
        }
        
        // Once a delayed play is scheduled, no new clip is picked until the source reports it is
        // playing.
        if (_clipStartDelayed) return;

        _audio.clip = GetRandomClip();
        _audio.PlayDelayed(UnityEngine.Random.Range(MinPlayPeriod, MaxPlayPeriod));
        _clipStartDelayed = true;
    }

    private AudioClip GetRandomClip() {
        // The integer Range excludes its maximum, so values run from 0 to total minus 1; with the
        // example weights, 3 picks the second clip. Zero-weight clips are never picked. With a
        // total of 0, Find returns null and .Clip throws.
        int randomValue = UnityEngine.Random.Range(0, _totalClipsWeight);
        return Sounds.Find(info => info.WeightInRow <= randomValue && info.WeightInRow + info.Weight > randomValue).Clip;
    }
}

/// <summary>
/// Additional component for SoundsController to store information about clips.
/// </summary>
[Serializable]
public class SoundInfo
{
    public AudioClip Clip;
    public int Weight;
    [NonSerialized]
    public int WeightInRow;
}
