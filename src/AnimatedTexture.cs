/*
 * Scrolls the renderer's main texture offset by PerSecondOffset per second of game time, starting
 * from the offset it had at Start.
 */
using UnityEngine;

public class AnimatedTexture : MonoBehaviour
{
    #region Fields

    public Vector2 PerSecondOffset;

    private Vector2 _startOffset;

    #endregion

    #region Unity methods

    void Start()
    {
        _startOffset = renderer.material.GetTextureOffset("_MainTex");
    }

    void Update()
    {
        UpdateSpriteAnimation();
    }

    private void UpdateSpriteAnimation()
    {
        var offset = PerSecondOffset * Time.time + _startOffset;
        // The cast truncates toward zero, so the offset stays within (-1, 1): 2.3 becomes 0.3 and
        // -1.4 becomes -0.4.
        offset -= new Vector2((int) offset.x, (int) offset.y);
        renderer.material.SetTextureOffset("_MainTex", offset);
    }

    #endregion
}
