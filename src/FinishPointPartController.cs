using UnityEngine;

/// <summary>
/// Spins the sprite every frame. When MininumAlpha is below 1 and PulsPeriod is positive, it also
/// pulses the sprite's alpha between MininumAlpha and 1. Alpha changes by 1 / PulsPeriod per
/// second, so a pulse down to 0.5 takes half a PulsPeriod.
/// </summary>
public class FinishPointPartController : MonoBehaviour {
	public float RotationPerSecond;
	public float PulsPeriod;
	private tk2dSprite _sprite;

	public float MininumAlpha = 1;
	private bool _hidePulsing = true;

	// Use this for initialization
	void Start () {
		_sprite = GetComponent<tk2dSprite> ();
	}
	
	// Update is called once per frame
	void Update () {
		transform.RotateAround (Vector3.forward, RotationPerSecond * Time.deltaTime);
		if (MininumAlpha < 1 && PulsPeriod > 0) {
			var da = Time.deltaTime * (_hidePulsing ? -1 : 1) / PulsPeriod;
			var alpha = Mathf.Min(1, Mathf.Max (MininumAlpha, _sprite.color.a + da));
			_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, alpha);
			// The turn test uses the unclamped sum. Direction therefore flips on the frame the
			// clamp is reached.
			if ((_hidePulsing && _sprite.color.a + da <= MininumAlpha) ||
			    (!_hidePulsing && _sprite.color.a + da >= 1)) {
				_hidePulsing = !_hidePulsing;
			}
		}
	}
}
