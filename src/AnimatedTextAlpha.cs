/*
 * Copies the public Alpha field into the alpha of the sibling tk2dTextMesh and commits it, only
 * when Alpha moved by at least 0.001 since the last applied value.
 */
using UnityEngine;

public class AnimatedTextAlpha : MonoBehaviour
{
    #region Fields

    private tk2dTextMesh _sprite;

    [HideInInspector]
    public float Alpha = 1f;

    /// <summary>
    /// Starts equal to Alpha's default, so no commit happens until Alpha changes.
    /// </summary>
    private float _oldAlpha = 1f;

    #endregion

    #region Unity methods

    void Awake()
    {
        _sprite = GetComponent<tk2dTextMesh>();
    }

    private void UpdateAlpha()
    {
        if (Mathf.Abs(_oldAlpha - Alpha) < 0.001f)
        {
            return;
        }
        var color = _sprite.color;
        color.a = Alpha;
        _sprite.color = color;
        _sprite.Commit();
        _oldAlpha = Alpha;
    }

    void Update()
    {
        UpdateAlpha();
    }

    #endregion
}
