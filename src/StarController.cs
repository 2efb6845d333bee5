using UnityEngine;

public class StarController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void GainStar()
	{
		// The event is published before the star object is destroyed.
		EventsBus.Publish (new StarGainedEvent ());
		Destroy (gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent <CharacterController> () != null) {
			GainStar();
		}
	}
}
