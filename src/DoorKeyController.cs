using UnityEngine;

public class DoorKeyController : MonoBehaviour {
	public DoorKeyType KeyType;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void CollectKey()
	{
		// The event is published before the object is destroyed.
		EventsBus.Publish (new KeyCollectedEvent (KeyType));
		Destroy (gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<CharacterController> () != null) {
			CollectKey ();
		}
	}
}
