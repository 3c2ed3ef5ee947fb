/*
 * Slides a chain of transforms along one local axis so a telescoping arm reaches ArmLength,
 * clamped between its collapsed and fully extended lengths. Awake and OnEnable record each
 * section's starting coordinate and its gap to the previous section, then reset ArmLength to the
 * minimum. Update reapplies positions whenever the clamped length differs from the last applied
 * one, and OnDisable puts each section back at its recorded origin. Because of ExecuteInEditMode,
 * this also runs while editing a scene.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public partial class ExtensibleArm : MonoBehaviour {

	public AxisType Axis;
	public Direction direction;
	[Tooltip ("Whether to extend the arm piece by piece or all at the same time evenly ")]
	public bool extendEvenly = false;
	[Tooltip ("Add every piece. The first piece is the one that pulls the rest")]
	public List<Section> armSections;

	public float ArmLength;
	private float _currentArmLength;
	private float _maxLength;
	private float _minLength;
	private float _maxMovementAllowed;
	private bool wasEnabled;
	private Color guiColor;
	private Vector3 directionVector;

	public float MinLength { get { return _minLength; } }

	public enum Direction {
		Positive = 1,
		Negative = -1
	}

	public enum AxisType {
		X,
		Y,
		Z
	}

	[System.Serializable]
	public struct Section {
		[Tooltip ("Drop here the transform that holds the piece that will be moved by this component")]
		public Transform transform;
		[Tooltip ("The desired length of this section. Position can be adjusted using the offset param")]
		public float length;
		[Tooltip ("The offset of the transform center position")]
		public float offset;

		[HideInInspector]
		public float origin;
		[HideInInspector]
		public float localOrigin;

		/// <summary>
		/// With origin 2, offset -0.5 and length 4, the bottom is 2 + (-0.5 × 4) = 0 and the tip is
		/// 4.
		/// </summary>
		public float getTip (){
			return getBottom () + length;
		}
		public float getBottom () {
			return origin + offset * length;
		}
	}

	public ExtensibleArm () {
		guiColor = Color.red;
	}

	void Awake () {
		UpdateData ();
	}

	void Update () {
		if (_currentArmLength != GetClampedLength ()) {
			UpdateArmLength ();
		}
	}

	void OnEnable () {
		if (enabled) {
			UpdateData();
		}
	}

	void OnDisable () {
		RestoreOriginalPositions ();
	}

	void UpdateData () {
		directionVector = GetDirectionVectorFromProperties ();
		UpdateOrigins ();
		UpdateLengthLimits ();
		ArmLength = _minLength;
	}

	void UpdateOrigins () {
		for (int i = 0; i < armSections.Count; i++) {
			Section section = armSections [i];
			section.origin = section.transform.localPosition [(int)Axis];
			armSections [i] = section;
		}
		for (int i = 1; i < armSections.Count; i++) {
			Section section = armSections [i];
			// Signed gap from the previous section's tip to this section's bottom; it is negative
			// when the two overlap.
			section.localOrigin = section.getBottom () - armSections [i - 1].getTip ();
			armSections [i] = section;
		}
	}

	void RestoreOriginalPositions () {
		for (int i = 0; i < armSections.Count; i++) {
			Section section = armSections [i];
			Vector3 pos = section.transform.localPosition;
			pos [(int)Axis] = section.origin;
			section.transform.localPosition = pos;
			armSections [i] = section;
		}
	}

	float GetClampedLength () {
		return Mathf.Clamp (ArmLength, _minLength, _maxLength);
	}

	void UpdateLengthLimits () {
		if (armSections.Count == 0) {return;}
		Section firstSection = armSections [0];
		Section lastSection = armSections [armSections.Count - 1];
		// The collapsed length spans from the last section's bottom to the first section's tip;
		// the extended length is the sum of all section lengths.
		_minLength = Mathf.Max (0f, firstSection.getTip () - lastSection.getBottom ()); // Max to prevent negative values
		_maxLength = 0;
		foreach (Section section in armSections) {
			_maxLength += section.length;
		}
	}

	void UpdateArmLength () {
//		check enabled to prevent updating the script when not in focus
		if (!enabled) {return;}
		// The last section never moves, so one section leaves nothing to move; this also keeps the
		// divisor in the even branch from being zero.
		if (armSections.Count < 2) {return;}
		_currentArmLength = GetClampedLength ();
		_maxMovementAllowed = _maxLength - _minLength;
		if (extendEvenly) {
			for (int i = 0; i < armSections.Count - 1; i++) {
				// Section i moves by extra × (n-1-i)/(n-1). With n = 3 and 2 extra units, section
				// 0 moves 2, section 1 moves 1, and section 2 stays put.
				MoveSection (i, (_currentArmLength - _minLength) * (armSections.Count - 1 - i) * (1f / (armSections.Count - 1)));
			}
		} else {
			float distance = _currentArmLength - _minLength;
			for (int i = 0; i < armSections.Count - 1; i++) {
				// Each section's localOrigin is added to the running distance, floored at zero,
				// and that total moves the section. With 3 extra units and a localOrigin of -2,
				// the section moves 1.
				distance = Mathf.Max (0f, distance + armSections [i].localOrigin);
				MoveSection (i, distance);
			}
		}
	}

	void MoveSection (int i, float distance) {
		Section section = armSections [i];
		Vector3 pos = section.transform.localPosition;
		// Positions are set relative to the recorded origin rather than added to, so repeated
		// calls do not accumulate.
		pos [(int)Axis] = section.origin + distance;
		section.transform.localPosition = pos;
	}

	Vector3 GetDirectionVectorFromProperties () {
		Vector3 ret = Vector3.zero;
		ret [(int)Axis] = (int)direction;
		return ret;
	}
}
