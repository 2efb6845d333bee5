using UnityEngine;

public class BaseDoorController : MonoBehaviour {
	protected enum DoorState
	{
		Opened = 0,
		Closed = 1,
		Opening = 2,
		Closing = 3
	}
	
	protected DoorState _doorState = DoorState.Closed;
	
	// Use this for initialization
	void Start () {
	
	}

	public void Open()
	{
		_doorState = DoorState.Opening;
	}

	public void Close()
	{
		_doorState = DoorState.Closing;
	}

	protected virtual bool CanOpenDoorForCharacter(Vector3 characterPosition)
	{
		return true;
	}

	protected virtual void ProcessDoorsMoving()
	{

	}

	private void OnTriggerEnter(Collider other)
	{
		if (_doorState == DoorState.Opened) {
			// Once the door is open, further triggers are ignored.
			return; // no need for re-enter for opening - scene setup may be been wrong with 2 stopper gameobjects or more then two
		}
		var character = other.GetComponent<CharacterController> ();
		if (character == null) {
			return;
		}
		// Subclasses decide by position or by collected keys; the base version always opens.
		if(CanOpenDoorForCharacter(other.transform.position))
		{
			Open();
		}
	}
	
	// Update is called once per frame
	public void Update () {
		ProcessDoorsMoving();
	}
}
