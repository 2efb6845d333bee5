using UnityEngine;

/// <summary>
/// Demo component: ping-pong rotation repeats forever after the initial delay.
/// </summary>
public class RotateSample : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		//start this gameObject rotating .25 rev along the X axis with a delay of 0.4 seconds
		iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
	
}
