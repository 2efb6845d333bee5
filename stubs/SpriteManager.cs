// Stand-in for the SpriteManager sprite batching script: many sprite quads in one shared mesh, with
// UV animations, written from the game's calls. Not the original script.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
    /// <summary>
    /// Its main texture gives the pixel size of the UV space.
    /// </summary>
    public Material material;
    public bool autoUpdateBounds;

    protected ArrayList activeBlocks = new ArrayList();
    protected ArrayList activeBillboards = new ArrayList();
    protected ArrayList playingAnimations = new ArrayList();
    protected Vector3[] vertices = new Vector3[0];
    protected Vector2[] UVs = new Vector2[0];
    protected Color[] colors = new Color[0];
    protected Vector3[] normals = new Vector3[0];
    protected int[] triIndices = new int[0];
    protected Mesh mesh = new Mesh();
    protected float animTimeElapsed;
    protected int i;
    protected Sprite tempSprite;
    protected bool vertCountChanged;
    protected bool uvsChanged;
    protected bool colorsChanged;
    protected bool updateBounds;

    /// <summary>
    /// Stand-in only: the shared mesh, for a host to read.
    /// </summary>
    public Mesh SharedMesh { get { return mesh; } }

    public Sprite AddSprite(GameObject client, float width, float height, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, bool billboarded)
    {
        var sprite = new Sprite(this, client.transform, vertices.Length, width, height);
        var count = vertices.Length + 4;
        System.Array.Resize(ref vertices, count);
        System.Array.Resize(ref UVs, count);
        System.Array.Resize(ref colors, count);
        System.Array.Resize(ref normals, count);
        for (var v = count - 4; v < count; v++)
        {
            colors[v] = Color.white;
            normals[v] = new Vector3(0, 0, -1);
        }
        var tris = triIndices.Length;
        System.Array.Resize(ref triIndices, tris + 6);
        new[] { sprite.mv1, sprite.mv4, sprite.mv2, sprite.mv2, sprite.mv4, sprite.mv3 }.CopyTo(triIndices, tris);
        SetUVs(sprite, PixelSpaceToUVSpace(leftPixelX, bottomPixelY), PixelCoordToUVCoord(pixelWidth, pixelHeight));
        (billboarded ? activeBillboards : activeBlocks).Add(sprite);
        if (!billboarded) sprite.Transform();
        vertCountChanged = true;
        return sprite;
    }

    /// <summary>
    /// A pixel position on the texture as a UV position.
    /// </summary>
    public Vector2 PixelSpaceToUVSpace(int x, int y)
    {
        return new Vector2(x / (float)material.mainTexture.width, y / (float)material.mainTexture.height);
    }

    /// <summary>
    /// A size in texture pixels as a UV size.
    /// </summary>
    public Vector2 PixelCoordToUVCoord(int x, int y)
    {
        return PixelSpaceToUVSpace(x, y);
    }

    internal void SetVertices(Sprite sprite, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        vertices[sprite.mv1] = a;
        vertices[sprite.mv2] = b;
        vertices[sprite.mv3] = c;
        vertices[sprite.mv4] = d;
    }

    internal void SetUVs(Sprite sprite, Vector2 lowerLeft, Vector2 size)
    {
        UVs[sprite.mv1] = new Vector2(lowerLeft.x, lowerLeft.y + size.y);
        UVs[sprite.mv2] = lowerLeft;
        UVs[sprite.mv3] = new Vector2(lowerLeft.x + size.x, lowerLeft.y);
        UVs[sprite.mv4] = lowerLeft + size;
        uvsChanged = true;
    }

    internal void StartPlaying(Sprite sprite)
    {
        if (!playingAnimations.Contains(sprite)) playingAnimations.Add(sprite);
    }
}

/// <summary>
/// One quad of a SpriteManager's mesh: corners v1 (top left) to v4 (top right) around the client.
/// </summary>
public class Sprite
{
    private readonly SpriteManager _manager;
    private readonly List<UVAnimation> _animations = new List<UVAnimation>();
    private UVAnimation _current;

    public Transform clientTransform;
    public int mv1, mv2, mv3, mv4;
    public Vector3 v1, v2, v3, v4;

    internal Sprite(SpriteManager manager, Transform client, int firstVertex, float width, float height)
    {
        _manager = manager;
        clientTransform = client;
        mv1 = firstVertex;
        mv2 = firstVertex + 1;
        mv3 = firstVertex + 2;
        mv4 = firstVertex + 3;
        v1 = new Vector3(-width / 2, height / 2);
        v2 = new Vector3(-width / 2, -height / 2);
        v3 = new Vector3(width / 2, -height / 2);
        v4 = new Vector3(width / 2, height / 2);
    }

    /// <summary>
    /// Writes the corners, through the client's transform, into the shared vertices.
    /// </summary>
    public void Transform()
    {
        _manager.SetVertices(this, clientTransform.TransformPoint(v1), clientTransform.TransformPoint(v2),
                             clientTransform.TransformPoint(v3), clientTransform.TransformPoint(v4));
    }

    public void AddAnimation(UVAnimation animation) { _animations.Add(animation); }

    public void PlayAnim(string name)
    {
        _current = _animations.Find(animation => animation.name == name);
        if (_current == null) return;
        _current.Reset();
        _manager.SetUVs(this, _current.Frame, _current.CellSize);
        _manager.StartPlaying(this);
    }

    /// <summary>
    /// Advances the playing animation; false once it has finished.
    /// </summary>
    public bool StepAnim(float elapsed)
    {
        if (_current == null) return false;
        var playing = _current.Step(elapsed);
        _manager.SetUVs(this, _current.Frame, _current.CellSize);
        return playing;
    }
}

public class UVAnimation
{
    private Vector2[] _frames = new Vector2[0];
    private float _frameTime;
    private int _frame;
    private int _cycles;
    private float _sinceFrame;

    public string name;
    /// <summary>
    /// Repeats after the first play; -1 loops forever.
    /// </summary>
    public int loopCycles;

    internal Vector2 CellSize { get; private set; }
    internal Vector2 Frame { get { return _frames[_frame]; } }

    /// <summary>
    /// Frames run along each row of cells from start, then up to the next row.
    /// </summary>
    public void BuildUVAnim(Vector2 start, Vector2 cellSize, int cols, int rows, int totalCells, float fps)
    {
        CellSize = cellSize;
        _frameTime = 1 / fps;
        _frames = new Vector2[System.Math.Min(totalCells, cols * rows)];
        for (var cell = 0; cell < _frames.Length; cell++)
            _frames[cell] = new Vector2(start.x + cell % cols * cellSize.x, start.y + cell / cols * cellSize.y);
    }

    internal void Reset()
    {
        _frame = 0;
        _cycles = 0;
        _sinceFrame = 0;
    }

    internal bool Step(float elapsed)
    {
        _sinceFrame += elapsed;
        while (_sinceFrame >= _frameTime)
        {
            _sinceFrame -= _frameTime;
            if (_frame + 1 < _frames.Length)
            {
                _frame++;
            }
            else if (loopCycles == -1 || _cycles < loopCycles)
            {
                _frame = 0;
                _cycles++;
            }
            else
            {
                return false;
            }
        }
        return true;
    }
}
