/*
 * Sets the tk2d sprite for the current chapter on Awake; chapter ids other than 1 and 2 leave the
 * sprite as it was authored.
 */
using UnityEngine;

public class ChapterSpriteChanger : MonoBehaviour
{
    public string Chapter1SpriteName;
    public string Chapter2SpriteName;

    void Awake()
    {
        var sprite = GetComponent<tk2dSprite>();
        switch (AppModel.ChapterId)
        {
            case 1:
                sprite.SetSprite(Chapter1SpriteName);
                break;
            case 2:
                sprite.SetSprite(Chapter2SpriteName);
                break;
        }
    }

	void Update () 
    {
	
	}
}
