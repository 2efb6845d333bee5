/*
 * Reveals the key slots in order, one for each collected key, and sets each slot's sprite from the
 * key's colour.
 */
using UnityEngine;

public class KeysViewController : AdvancedGameBehaviour
{
    public tk2dSprite[] Keys;
    private int _currentKeysCount;

    private void Start()
    {
        EventsBus.AddEventListener(typeof(KeyCollectedEvent), @event =>
        {
            UpdateKeysActive(((@event as KeyCollectedEvent).KeyType));
        });
    }

    private void UpdateKeysActive(DoorKeyType keyType)
    {
        // The slot index is the number of keys shown so far, so the third key fills Keys[2].
        var key = Keys[_currentKeysCount];
        key.gameObject.SetActive(true);

        // Key types not listed keep the slot's current sprite, although the slot still becomes
        // visible and is counted.
        switch (keyType)
        {
            case DoorKeyType.Blue:
                key.SetSprite("blue_door_key");                
                break;

            case DoorKeyType.Green:
                key.SetSprite("green_door_key"); 
                break;

            case DoorKeyType.Violet:
                key.SetSprite("violet_door_key"); 
                break;

        }
        
        _currentKeysCount++;
    }
}
