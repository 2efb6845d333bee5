// Stand-in for the iTween tweening library: MoveBy and RotateBy as a component driven by frames,
// written from the game's calls. Not the library.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private bool _rotate;
    private Vector3 _amount;
    private Vector3 _startPosition;
    private Quaternion _startRotation;
    private float _time;
    private float _delay;
    private float _elapsed;
    private string _easeType;
    private string _loopType;
    private bool _reverse;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (var i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>
    /// Moves by x, y, z units.
    /// </summary>
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, false); }

    /// <summary>
    /// Rotates by x, y, z whole turns.
    /// </summary>
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, true); }

    private static void Launch(GameObject target, Hashtable args, bool rotate)
    {
        var tween = target.AddComponent<iTween>();
        tween._rotate = rotate;
        tween._amount = new Vector3(Get(args, "x", 0), Get(args, "y", 0), Get(args, "z", 0)) * (rotate ? 360 : 1);
        tween._startPosition = target.transform.localPosition;
        tween._startRotation = target.transform.localRotation;
        tween._time = Get(args, "time", 1);
        tween._delay = Get(args, "delay", 0);
        tween._easeType = args["easeType"] as string;
        tween._loopType = args["loopType"] as string;
    }

    private static float Get(Hashtable args, string key, float defaultValue)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : defaultValue;
    }

    private static float Ease(string easeType, float t)
    {
        switch (easeType)
        {
            case "easeInOutExpo":
                if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                return t < 0.5f ? 0.5f * Mathf.Pow(2, 20 * t - 10) : 1 - 0.5f * Mathf.Pow(2, -20 * t + 10);
            case "easeInOutBack":
                const float s = 1.70158f * 1.525f;
                t *= 2;
                if (t < 1) return 0.5f * t * t * ((s + 1) * t - s);
                t -= 2;
                return 0.5f * (t * t * ((s + 1) * t + s) + 2);
            default:
                // Any other name, and none, gives a linear curve here, while iTween knows many
                // more eases and uses easeOutExpo when none is given.
                return t;
        }
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        var t = (_elapsed - _delay) / _time;
        if (t < 0) return;
        var finished = false;
        if (t >= 1)
        {
            if (_loopType == "pingPong" || _loopType == "loop")
            {
                // The delay holds only before the first run.
                _reverse = _loopType == "pingPong" && !_reverse;
                _elapsed -= _delay + _time;
                _delay = 0;
                t = _elapsed / _time;
            }
            else
            {
                t = 1;
                finished = true;
            }
        }
        Apply(t);
        if (finished) Destroy(this);
    }

    private void Apply(float t)
    {
        var f = _reverse ? 1 - Ease(_easeType, t) : Ease(_easeType, t);
        if (_rotate) transform.localRotation = _startRotation * Quaternion.Euler(_amount * f);
        else transform.localPosition = _startPosition + _amount * f;
    }
}
