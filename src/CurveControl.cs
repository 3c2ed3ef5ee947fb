/*
 * Maps a time value through an AnimationCurve into the 0..1 value that NormalizedControl then
 * scales into RawValue.
 */
using System;
using UnityEngine;

[Serializable]
public class CurveControl : NormalizedControl {

	public AnimationCurve normalizedCurve;
	private float normalizedTime;
	
	public void Update (float normalizedTime) {

		this.normalizedTime = normalizedTime;
		Update ();
	}
	
	protected override float CalculateNormalizedValue () {
		return Evaluate (normalizedTime);
	}

    public float Evaluate(float t)
    {
        // Both the input and the curve output are clamped to 0..1, and a null curve yields 0.
        t = Mathf.Clamp01 (t);

        if (this.normalizedCurve != null) {
            return Mathf.Clamp01(normalizedCurve.Evaluate (t));
        } else {
            return 0;
        }
    }
	
	public void Reset () {

		base.Reset ();

		// Reset installs an identity curve, and Update(0) sets NormalizedValue to 0 and RawValue
		// to min.
		normalizedCurve = AnimationCurve.Linear (0, 0, 1, 1);
		Update (0);
	}
}
