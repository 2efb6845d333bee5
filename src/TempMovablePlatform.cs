/*
 * Moves its rigidbody back and forth along x, starting from where the object began. It does not
 * move while an Animation component is attached. A CharacterController that enters its trigger
 * gets this rigidbody as MovingParent, and the link is cleared when the controller leaves.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class TempMovablePlatform : MonoBehaviour
{
    private const int MOVE_SPAN = 2;
    private const float SPEED = 2;

    private Vector3 _startPostion;
    private CharacterController _character;

    private void Start()
    {
        _startPostion = transform.position;
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        // An attached Animation component takes over the motion, so the physics movement is
        // skipped.
        if (animation)
        {
            return;
        }

        // PingPong swings between 0 and 2, then is scaled by 2, so the offset ranges from 0 to 4.
        // At fixedTime 3, PingPong gives 1, so the offset is 2.
        Vector3 offset = new Vector3(Mathf.PingPong(Time.fixedTime, MOVE_SPAN) * SPEED, 0, 0);
        Vector3 newPosition = _startPostion + offset;

        // MovePosition moves the body through the physics step rather than by setting the
        // transform directly.
        rigidbody.MovePosition(newPosition);
    }

    protected void OnCollisionEnter(Collision collision)
    {
        Debug.Log("OnCollisionEnter");
    }

    protected void OnCollisionExit(Collision collision)
    {
        Debug.Log("OnCollisionExit");
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("ON trigger enter");
        CharacterController character = other.GetComponent<CharacterController>();
        if (character == null)
        {
            return;
        }
        // Passes this rigidbody to the character as its moving parent.
        character.MovingParent = rigidbody;
        _character = character;
    }

    private void OnTriggerExit(Collider other)
    {
        Debug.Log("ON trigger exit");
        CharacterController character = other.GetComponent<CharacterController>();
        if (character == null)
        {
            return;
        }
        Debug.LogWarning("On loose character from " + transform.name);
        // Clears the link, so the character no longer has this platform as its parent.
        character.MovingParent = null;
        _character = null;
    }
}
