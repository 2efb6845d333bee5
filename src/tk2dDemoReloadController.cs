/*
 * Unity component whose private Reload method loads again the scene currently loaded, by index.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoReloadController")]
public class tk2dDemoReloadController : MonoBehaviour 
{
	private void Reload ()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
}
