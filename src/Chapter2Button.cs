/*
 * Sets how the chapter 2 button looks from the player's coin balance. With enough coins it either
 * hides the lock or, the first time only, hides the play sprite, plays the unlock animation and
 * records that in PlayerPrefs. Otherwise it shows the lock sprite and the coin price and disables
 * the button's UI item.
 */
using UnityEngine;

public class Chapter2Button : MonoBehaviour
{
    public const string Chapter2UnkockShowedKey = "Chapter2UnkockShowedKey";

    public tk2dSprite PlaySprite;
    public tk2dSprite ChapterSprite;

    public GameObject LockObject;
    public string LockTexture;

    public bool Chapter2Available()
    {
        return GameDbController.Instance.GetMoney() >= Settings.CoinsToUnlockChapter2;
    }

    private void Awake()
    {
        if (Chapter2Available())
        {
            if (PlayerPrefs.HasKey(Chapter2UnkockShowedKey))
            {
                LockObject.SetActive(false);
            }
            else
            {
                PlaySprite.gameObject.SetActive(false);

                animation.Play();

                // Only the key's presence is checked later, so any stored value marks the unlock
                // as already shown.
                PlayerPrefs.SetInt(Chapter2UnkockShowedKey, 1);
            }
        }
        else
        {
            ChapterSprite.SetSprite(LockTexture);

            var tm = LockObject.GetComponentInChildren<tk2dTextMesh>();
            tm.text = Settings.CoinsToUnlockChapter2.ToString();
            tm.Commit();
            
            PlaySprite.gameObject.SetActive(false);
            
            GetComponent<tk2dUIItem>().enabled = false;
        }
    }
}
