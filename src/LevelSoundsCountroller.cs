/*
 * Plays one clip per gameplay event on this object's AudioSource: sun, key and coin pickups, and
 * deaths in water or by saw.
 */
using UnityEngine;

public class LevelSoundsCountroller : MonoBehaviour
{
	public AudioClip SunGained;
	public AudioClip KeyGained;
	public AudioClip CoinGained;
	public AudioClip CharacterDiedInWater;
	public AudioClip CharacterDiedInSaw;
	private AudioSource _audioSource;

	private void Awake()
	{
		_audioSource = audio;
	}

	private void Start()
	{
		EventsBus.AddEventListener(typeof (StarGainedEvent), delegate { PlayClip(SunGained); });
		EventsBus.AddEventListener(typeof (KeyCollectedEvent), delegate { PlayClip(KeyGained); });
		EventsBus.AddEventListener(typeof (CoinCollectedEvent), delegate { PlayClip(CoinGained); });
		EventsBus.AddEventListener(typeof (CharacterRestoredEvent), OnCharacterRestoredEvent);
	}

	private void OnCharacterRestoredEvent(IEvent @event)
	{
		var restoredEvent = @event as CharacterRestoredEvent;
		// Only water and saw respawns have sounds; other reasons are silent.
		switch (restoredEvent.DieReason)
		{
			case SpawnReason.Water:
				PlayClip(CharacterDiedInWater);
				break;
			case SpawnReason.Saw:
				PlayClip(CharacterDiedInSaw);
				break;
		}
	}

	private void PlayClip(AudioClip clip)
	{
		// Setting the clip and calling Play restarts the source, cutting off any clip still
		// playing.
		_audioSource.clip = clip;
		_audioSource.Play();
	}

	private void Update()
	{
	}
}
