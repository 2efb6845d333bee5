/*
 * Registers this object as a 5×5 sprite with the scene's SpriteManager, using a 256-pixel source
 * area. Start builds a UV animation named "test" and plays it, and Update calls Transform on the
 * sprite every frame.
 */
using UnityEngine;

public class TempSpriteController : MonoBehaviour
{
    private SpriteManager _sm;
    private Sprite _sprite;

    // Use this for initialization
    private void Start()
    {
        // Requires a SpriteManager in the scene. Without one, the cast gives null and AddSprite
        // throws.
        _sm = FindObjectOfType(typeof (SpriteManager)) as SpriteManager;
        _sprite = _sm.AddSprite(gameObject, 5, 5, 0, 0, 256, 256, false);
        var animation = new UVAnimation();

        animation.BuildUVAnim(_sm.PixelSpaceToUVSpace(0, 0), _sm.PixelCoordToUVCoord(256, 256), 4, 1, 4, 4);
        animation.loopCycles = -1;
        animation.name = "test";
        _sprite.AddAnimation(animation);
        _sprite.PlayAnim("test");
    }

    // Update is called once per frame
    private void Update()
    {
        // Only works after Start has run, since _sprite is assigned only there.
        _sprite.Transform();
    }
}
