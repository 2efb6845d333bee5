using UnityEngine;

public class FBInit : MonoBehaviour {

	void Start () {
#if UNITY_ANDROID
		FacebookAndroid.init(true);
#elif UNITY_IPHONE
		FacebookiOS.init(true);
#endif
	}
	
	void Update () {
	
	}
}
