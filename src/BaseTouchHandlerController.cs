/*
 * Base touch handler whose virtual ProcessTouch, given touch, ray and hit, does nothing.
 */
using UnityEngine;

public class BaseTouchHandlerController : AdvancedGameBehaviour
{
    void Start()
    {

    }

    public virtual void ProcessTouch(InputUtils.TouchInfo touch, Ray ray, RaycastHit hit)
    {
    }
}
