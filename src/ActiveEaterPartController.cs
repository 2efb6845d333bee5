/*
 * Raises OnCharacterCollison for each collision with an object carrying a CharacterController;
 * collisions with anything else, or with no subscriber attached, do nothing.
 */
using UnityEngine;

public class ActiveEaterPartController : AdvancedGameBehaviour
{
	public delegate void OnCharacterCollisionActon(Collision collision); 
    public event OnCharacterCollisionActon OnCharacterCollison;
    
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.GetComponent<CharacterController>() == null)
			return;

        if (OnCharacterCollison != null)
            OnCharacterCollison(collision);
	}
}
