using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns eater prefab instances as children of this object, one every AllocationPeriod seconds.
/// Each new eater is configured from EaterSettings, taken in order (Loop) or at random. The shared
/// clip is then added to and played on the eater. Every frame, eaters whose animation has stopped
/// are destroyed and dropped from the list.
/// </summary>
public class EatersStairwayController : AdvancedGameBehaviour {
	public enum EatersSettingsMode
	{
		Loop = 0,
		Random = 1
	}

	public AnimationClip EatersAnimation;
	public GameObject EaterPrefab;
	public EatersSettingsMode EatersAllocationMode;
	public float AllocationPeriod = 10; // seconds per new eater allocation
	public EaterSettings[] EaterSettings = new EaterSettings[1];

	/// <summary>
	/// This starts at 0, so the first eater is allocated on the first Update.
	/// </summary>
	private float _allocationPauseTime;
	private int _currentEaterSettingsIndex;
    private List<EaterController> _allocatedEaters = new List<EaterController>();

	// Use this for initialization
    private void Awake () {
	}

	void Start () {
	}

	private void AllocateEater()
	{
        var eaterGameObject = Instantiate (EaterPrefab) as GameObject;
        
        eaterGameObject.transform.parent = transform;
        eaterGameObject.transform.localPosition = new Vector3 (0, 0);

        var eater = eaterGameObject.GetComponent<EaterController> ();
        _allocatedEaters.Add (eater);

        // Loop mode uses the index and then increments it. With 3 settings the order is 0, 1, 2, 0
        // and so on. Random mode uses Random.Range on ints, which excludes the upper bound, giving
        // 0 to Length-1.
        var currentSetupIndex = EatersAllocationMode == EatersSettingsMode.Loop ? _currentEaterSettingsIndex ++ : Random.Range (0, EaterSettings.Length);
		// In Random mode the index never changes, so this check has no effect.
		if (_currentEaterSettingsIndex >= EaterSettings.Length) {
			_currentEaterSettingsIndex = 0;
		}
		eater.SetUp (EaterSettings [currentSetupIndex]);
		eater.animation.AddClip (EatersAnimation, EatersAnimation.name);
		eater.animation.Play (EatersAnimation.name);

		_allocationPauseTime = AllocationPeriod;
	}
	// Update is called once per frame
	void Update () {
		// update eaters creation pause timeout
		_allocationPauseTime -= Time.deltaTime;
		if (_allocationPauseTime <= 0) {
			AllocateEater();
		}

		RemoveFinishedEaters ();
	}

    public void RemoveFinishedEaters()
    {
        // The index advances only when nothing is removed, because RemoveAt shifts the next
        // element into position i.
        for(int i = 0; i < _allocatedEaters.Count; )
        {
            if(!_allocatedEaters[i].animation.isPlaying)
            {
                Destroy(_allocatedEaters[i].gameObject);
                _allocatedEaters.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

	void FixedUpdate () {
	}
}
