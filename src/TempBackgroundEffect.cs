using UnityEngine;

public class TempBackgroundEffect : MonoBehaviour
{
    public float EffectPeriod;

    private float _lastEffectTime;

    // Use this for initialization
    void Start()
    {
        _lastEffectTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // The red tint is set again on every frame, overwriting any colour set elsewhere.
        GetComponent<tk2dSprite>().color = Color.red;
    }
}
