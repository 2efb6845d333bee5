/*
 * When a collider carrying a CharacterController enters the trigger, publishes a
 * CoinCollectedEvent with this coin's type and destroys the coin.
 */
using UnityEngine;

public class CoinController : MonoBehaviour {
	public enum CoinType
	{
		Cherry = 0,
		Lemon = 1
	}
	public CoinType Type;

	private void Collect()
	{
		EventsBus.Publish (new CoinCollectedEvent (Type));
		Destroy (gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<CharacterController> () != null) {
			Collect ();
		}
	}
}
