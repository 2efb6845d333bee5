/*
 * Moves this object each Update toward the Target's position plus TargetOffset in x and y with
 * Mathf.SmoothDamp, keeping its z; with no Target it stays put.
 */
using UnityEngine;

public class SmoothFollow2DCamera : MonoBehaviour
{
    public Transform Target;

    public Vector2 TargetOffset;

    public float SmoothTime = 0.25f;

    /// <summary>
    /// Per-axis velocities that SmoothDamp carries from frame to frame.
    /// </summary>
    private float _velocityX;

    private float _velocityY;

    private void Start()
    {
    }

    protected void Update()
    {
        if (Target == null)
        {
            return;
        }
        float x = Mathf.SmoothDamp(transform.position.x, Target.position.x + TargetOffset.x, ref _velocityX,
            SmoothTime);
        float y = Mathf.SmoothDamp(transform.position.y, Target.position.y + TargetOffset.y, ref _velocityY,
            SmoothTime);
        transform.position = new Vector3(x, y, transform.position.z);
    }
}
