// Stand-in for the Unity engine: animation and sound playback as plain timed state, written from the
// game's calls. Not the engine: no curves are sampled and no sound is output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public readonly float length;

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    [Serializable]
    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float speed = 1;
        public float time;
        public bool playing;

        public float length { get { return clip.length; } }
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public bool animatePhysics;
        public AnimationCullingType cullingType;
        public List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                var state = states.Find(s => s.name == name);
                if (state == null && clip != null && clip.name == name)
                {
                    state = new AnimationState { clip = clip, name = name };
                    states.Add(state);
                }
                return state;
            }
        }

        public bool isPlaying { get { return states.Exists(s => s.playing); } }

        public void AddClip(AnimationClip animationClip, string newName)
        {
            states.Add(new AnimationState { clip = animationClip, name = newName });
        }

        public bool Play() { return clip != null && Play(clip.name); }

        /// <summary>
        /// Plays from the state's current time and speed; other states stop.
        /// </summary>
        public bool Play(string animationName)
        {
            var state = this[animationName];
            if (state == null) return false;
            foreach (var other in states) other.playing = false;
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (var state in states)
            {
                state.playing = false;
                state.time = 0;
            }
        }

        private void Start()
        {
            if (playAutomatically) Play();
        }

        internal override void Tick(float deltaTime)
        {
            foreach (var state in states)
            {
                if (!state.playing) continue;
                state.time += state.speed * deltaTime;
                if (state.time > state.length || state.time < 0)
                {
                    state.playing = false;
                    state.time = 0;
                }
            }
        }
    }

    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        [NonSerialized] private bool _playing;
        [NonSerialized] private float _delay;
        [NonSerialized] private float _played;

        /// <summary>
        /// Stand-in only: the clip of the last PlayOneShot, for a host to read.
        /// </summary>
        [NonSerialized] public AudioClip LastOneShot;

        public bool isPlaying { get { return _playing; } }

        public void Play() { PlayDelayed(0); }

        public void PlayDelayed(float delay)
        {
            _playing = false;
            _delay = delay;
            if (delay <= 0) Begin();
        }

        private void Begin()
        {
            _delay = 0;
            _played = 0;
            _playing = clip != null;
        }

        /// <summary>
        /// Only records the clip; nothing is played or timed, so isPlaying is left as it was,
        /// whereas Unity plays the clip on this source alongside whatever else it is playing.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { LastOneShot = oneShot; }

        public void Stop()
        {
            _playing = false;
            _delay = 0;
        }

        internal override void Tick(float deltaTime)
        {
            if (_delay > 0)
            {
                _delay -= deltaTime;
                if (_delay <= 0) Begin();
                return;
            }
            if (!_playing || loop) return;
            _played += deltaTime;
            if (_played >= clip.length) _playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>
        /// Nothing here reads this flag, so sources keep counting down their play time while it is
        /// set, whereas Unity pauses audio while it is true.
        /// </summary>
        public static bool pause;
    }
}
