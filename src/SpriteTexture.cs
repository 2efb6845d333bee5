/*
 * Plays a sprite-sheet animation: Start scales the main texture to one cell of a ColCount by
 * RowCount grid, and each frame moves the offset to cell (time times Fps) mod TotalCells, counted
 * row by row from the top left and shifted by the column and row offsets.
 */
using UnityEngine;

public class SpriteTexture : MonoBehaviour
{
    public int ColCount = 4;

    public int RowCount = 4;

    public int ColNumberOffset;

    public int RowNumberOffset;

    public int TotalCells = 4;

    public int Fps = 10;

    private Vector2 _size;

    void Start()
    {
        _size = new Vector2(1.0f/ColCount, 1.0f /RowCount);
        renderer.material.SetTextureScale("_MainTex", _size);
    }

    void Update()
    {
        UpdateSpriteAnimation();
    }

    private void UpdateSpriteAnimation()
    {
        var index = (int) (Time.time*Fps)%TotalCells;
        var u = index%ColCount;
        var v = index/ColCount;
        var offsetX = (u + ColNumberOffset)*_size.x;
        // V runs upward in texture space, so rows count down from the top: with 4 rows, row 0 gets
        // 0.75 and row 1 gets 0.5.
        var offsetY = 1.0f - _size.y - (v + RowNumberOffset)*_size.y;
        var offset = new Vector2(offsetX, offsetY);
        renderer.material.SetTextureOffset("_MainTex", offset);
    }
}
