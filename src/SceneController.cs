/*
 * Resets event bus, time scale and pause flag on scene load and unload, and pauses all audio when
 * saved sound is off.
 */
using UnityEngine;

public class SceneController : MonoBehaviour
{
	private void CleanLevel()
	{
		EventsBus.Clear();
		Time.timeScale = 1.0f;
		AppModel.IsPaused = false;
	}

	private void Awake()
	{
		CleanLevel();
		AudioListener.pause = !GameDbController.Instance.GetPlayerInfo().SoundIsEnabled;
	}

	private void OnDestroy()
	{
		CleanLevel();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
