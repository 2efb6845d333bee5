// Stand-in for the 2D Toolkit plugin (a renderer's plugin): sprites, text, animators and buttons as
// plain state, written from the game's calls. Not the plugin: nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public bool FlipX;
    /// <summary>
    /// The size the sprite's art would give, set by the host.
    /// </summary>
    public Vector3 Size = Vector3.one;
    public string SpriteName;
    /// <summary>
    /// Stand-in only: how many times the sprite was rebuilt.
    /// </summary>
    [NonSerialized] public int Builds;

    public void SetSprite(string spriteName) { SpriteName = spriteName; }

    public void Build() { Builds++; }

    public Bounds GetBounds() { return new Bounds(Vector3.zero, Size); }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
}

public class tk2dFontData : UnityEngine.Object
{
}

public class tk2dFont : UnityEngine.Object
{
    public tk2dFontData data;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
    public Color color = Color.white;
    public tk2dFontData font;

    public void Commit() { }
}

public class tk2dSpriteCollectionData : UnityEngine.Object
{
}

/// <summary>
/// A clip with a duration ends after it; a clip without one loops.
/// </summary>
[Serializable]
public class tk2dSpriteAnimationClip
{
    public string name;
    public float Duration;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public List<tk2dSpriteAnimationClip> Clips = new List<tk2dSpriteAnimationClip>();
    [NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public string ClipName;
    private tk2dSpriteAnimationClip _clip;
    private float _elapsed;

    public void Play(string clipName)
    {
        ClipName = clipName;
        _clip = Clips.Find(clip => clip.name == clipName);
        _elapsed = 0;
    }

    internal override void Tick(float deltaTime)
    {
        if (_clip == null || _clip.Duration <= 0) return;
        _elapsed += deltaTime;
        if (_elapsed < _clip.Duration) return;
        var ended = _clip;
        _clip = null;
        if (AnimationCompleted != null) AnimationCompleted(this, ended);
    }
}

/// <summary>
/// Stand-in only: a tap sends Message to Target (this object when unset) while enabled.
/// </summary>
public class tk2dTapTarget : MonoBehaviour
{
    public GameObject Target;
    public string Message;

    public void Tap()
    {
        if (enabled && gameObject.activeInHierarchy) (Target ?? gameObject).SendMessage(Message);
    }
}

public class tk2dButton : tk2dTapTarget
{
}

public class tk2dUIItem : tk2dTapTarget
{
}
