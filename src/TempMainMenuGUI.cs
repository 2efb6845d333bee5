/*
 * Keeps the screen from sleeping and draws two grids of level buttons, twenty for chapter 1 and
 * twenty for chapter 2. Each button loads its level through ScenesLoadingHelper.
 */
using UnityEngine;

public class TempMainMenuGUI : MonoBehaviour
{
    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void Update()
    {
    }

    private void OnGUI()
    {
        GUIUtils.SetWidthGUIMatrix();

        for (int i = 1; i <= 20; ++i)
        {
            // Ten buttons per row, each in a 100-unit cell. For i = 13, the column is 12 % 10 = 2
            // and the row is 12 / 10 = 1, which gives Rect(225, 125).
            if (GUI.Button(new Rect(25 + 100 * ((i - 1) % 10), 25 + 100 * ((i - 1) / 10), 90, 90), i.ToString()))
            {
                ScenesLoadingHelper.LoadLevel(1, i);
            }
        }

        for (int i = 1; i <= 20; ++i)
        {
            // Same layout as the first grid, shifted down to start at y = 275.
            if (GUI.Button(new Rect(25 + 100 * ((i - 1) % 10), 275 + 100 * ((i - 1) / 10), 90, 90), i.ToString()))
            {
                ScenesLoadingHelper.LoadLevel(2, i);
            }
        }
    }
}
