/*
 * Hides the built-in collider, transform, rigidbody and animation shortcuts with properties that
 * fetch the component from the base accessor on first use and cache it in a field. A null result
 * is not cached, so a missing component is looked up again on every access.
 */
using UnityEngine;

public class AdvancedGameBehaviour : AdvancedBehaviour
{
    private Collider _collider;
    private Transform _transform;
    private Rigidbody _rigidbody;
    private Animation _animation;

    public new Collider collider
    {
        get
        {
            if (_collider == null)
                _collider = base.collider;
            return _collider;
        }
    }

    public new Transform transform
    {
        get
        {
            if (_transform == null)
                _transform = base.transform;
            return _transform;
        }
    }

    public new Rigidbody rigidbody
    {
        get
        {
            if (_rigidbody == null)
                _rigidbody = base.rigidbody;
            return _rigidbody;
        }
    }

    public new Animation animation
    {
        get
        {
            if (_animation == null)
                _animation = base.animation;
            return _animation;
        }
    }
}
