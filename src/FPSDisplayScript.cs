/*
 * Counts Update calls per roughly one second of level time and draws the last count as a bold
 * label near the top of the screen.
 */
using UnityEngine;

public class FPSDisplayScript : MonoBehaviour
{

    private float timeA;
    public int fps;
    public int lastFPS;
	
	// Use this for initialization
	void Start () 
    {
        timeA = Time.timeSinceLevelLoad;
        }
	void Update () 
    {
	    if(Time.timeSinceLevelLoad - timeA <= 1)
	    {
            fps++;
	        }  
        else{
			// The +1 counts the frame that closes the window; the count then restarts from 0.
			lastFPS = fps + 1;
			timeA = Time.timeSinceLevelLoad;
			fps = 0; 
	        }
	    }
    void OnGUI(){
		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.alignment = TextAnchor.MiddleCenter;
		style.fontStyle = FontStyle.Bold;
		style.fontSize = 30;
        GUI.Label(new Rect(300, 5f, 400f, 120f), "FPS: " + lastFPS, style);	
	    }
}
