/*
 * Exposes the sibling SkinnedMeshRenderer's current world bounds center and local bounds size,
 * giving zero vectors until Start has cached the renderer.
 */
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class TransformProvider : MonoBehaviour
{
    #region Non public fields

    private SkinnedMeshRenderer _skinnedMeshRenderer;

    #endregion

    #region Unity methods

    void Start()
    {
        _skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        // Keeps the bounds updated while offscreen, so the values stay current when no camera sees
        // the mesh.
        _skinnedMeshRenderer.updateWhenOffscreen = true;
    }

    void Update()
    {
    }

    #endregion

    #region API

    public Vector3 CurrentCenter()
    {
        return _skinnedMeshRenderer != null ? _skinnedMeshRenderer.bounds.center : Vector3.zero;
    }

    public Vector3 CurrentSize()
    {
        return _skinnedMeshRenderer != null ? _skinnedMeshRenderer.localBounds.size : Vector3.zero;
    }

    #endregion
}
