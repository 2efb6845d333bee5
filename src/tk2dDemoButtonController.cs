/*
 * Unity component that turns its object about its up axis at a speed its private methods set.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoButtonController")]
public class tk2dDemoButtonController : MonoBehaviour 
{
	private float spinSpeed = 0.0f;
	
	void Update() 
	{
		// Scaling by frame time makes 4 mean about 4 degrees each second.
		transform.Rotate(Vector3.up, spinSpeed * Time.deltaTime);
	}
	
	private void SpinLeft()
	{
		spinSpeed = 4.0f;
	}
	
	private void SpinRight()
	{
		spinSpeed = -4.0f;
	}
	
	private void StopSpinning()
	{
		spinSpeed = 0.0f;
	}
}
