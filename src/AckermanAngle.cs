/*
 * Computes the largest steering angle of each front wheel from the positions of scene markers, and
 * exposes those angles as signed radian limits. Start calls CalculateMaxAngle. For each side, it
 * measures the angle at turnIntRadius between the vector to the steering-axis point and the vector
 * to the axle point. OnValidate moves the two turn-radius markers whenever inspector values
 * change. Gizmos draw the same triangles that are measured. The range getters only read the radian
 * fields, so they return zero until CalculateMaxAngle has run.
 */
using UnityEngine;

[ExecuteInEditMode]
public partial class AckermanAngle : MonoBehaviour {

	public Transform leftAxisWheel;
	public Transform leftSteeringAxisWheel;
	public Transform rightAxisWheel;
	public Transform rightSteeringAxisWheel;

	public Transform turnIntRadius;
	public Transform turnExtRadius;

	[Range(0.0f, 5.0f)]
	public float distanceTurnRadius;
	float distanceTurnRadiosAux;
	Vector3 vectorOA;
	Vector3 vectorOB;

	public float maxDegreesIntWheel;
	public float maxDegreesExtWheel;
	public float maxRadIntWheel;
	public float maxRadExtWheel;

	void Start () {
		CalculateMaxAngle ();
	}

	void Update () {
	}

	/// <summary>
	/// When steer is negative, the left wheel is limited by the external angle; at zero or above,
	/// it is limited by the internal angle. For example, with maxRadExtWheel 0.5, a steer of -0.3
	/// gives -0.5.
	/// </summary>
	public float GetMinRangeLeftWheel(float normalizedSteer){

		if (normalizedSteer < 0.0f) {
			return -maxRadExtWheel;
		} 
		else {
			return -maxRadIntWheel;
		}
	}

	public float GetMaxRangeLeftWheel(float normalizedSteer){

		if (normalizedSteer < 0.0f) {
			return maxRadExtWheel;
		} 
		else {
			return maxRadIntWheel;
		}
	}

	/// <summary>
	/// Mirrors the left-wheel getters, so the right wheel takes the internal angle on negative
	/// steer and the external angle otherwise.
	/// </summary>
	public float GetMinRangeRightWheel(float normalizedSteer){

		if (normalizedSteer < 0.0f) {
			return -maxRadIntWheel;
		} 
		else {
			return -maxRadExtWheel;
		}
	}

	public float GetMaxRangeRightWheel(float normalizedSteer){

		if (normalizedSteer < 0.0f) {
			return maxRadIntWheel;
		} 
		else {
			return maxRadExtWheel;
		}
	}

	void CalculateMaxAngle(){

		//Calculate the max angle of steer of left wheel
		vectorOA = leftSteeringAxisWheel.position - turnIntRadius.position;
		vectorOB = leftAxisWheel.position - turnIntRadius.position; 
		// Vector3.Angle returns unsigned degrees from 0 to 180, so the sign of the limit comes
		// only from the getters.
		maxDegreesIntWheel = Vector3.Angle (vectorOA, vectorOB);

		//Calculate the max angle of steer of right wheel
		vectorOA = rightSteeringAxisWheel.position - turnIntRadius.position;
		vectorOB = rightAxisWheel.position - turnIntRadius.position; 
		maxDegreesExtWheel = Vector3.Angle (vectorOA, vectorOB);

		maxRadIntWheel = maxDegreesIntWheel * Mathf.Deg2Rad;
		maxRadExtWheel = maxDegreesExtWheel * Mathf.Deg2Rad;

		distanceTurnRadiosAux = distanceTurnRadius;	
	}

	void OnValidate(){

		// Places the markers symmetrically on local y. A distance of 2 puts turnIntRadius at -2
		// and turnExtRadius at +2. turnExtRadius copies its x and z from turnIntRadius.
		turnIntRadius.localPosition = new Vector3 (turnIntRadius.localPosition.x, -distanceTurnRadius, turnIntRadius.localPosition.z);
		turnExtRadius.localPosition = new Vector3 (turnIntRadius.localPosition.x, distanceTurnRadius, turnIntRadius.localPosition.z);
	}

	void OnDrawGizmosSelected() {

		DrawIntTurnRadius ();
		DrawExtTurnRadius ();
	}

	void DrawIntTurnRadius(){
		Gizmos.color = Color.red;
		Gizmos.DrawLine (leftAxisWheel.position, leftSteeringAxisWheel.position);
		Gizmos.DrawLine (turnIntRadius.position, leftAxisWheel.position);
		Gizmos.DrawLine (turnIntRadius.position, leftSteeringAxisWheel.position);
	}

	void DrawExtTurnRadius(){
		Gizmos.color = Color.blue;
		Gizmos.DrawLine (rightAxisWheel.position, rightSteeringAxisWheel.position);
		Gizmos.DrawLine (turnIntRadius.position, rightAxisWheel.position);
		Gizmos.DrawLine (turnIntRadius.position, rightSteeringAxisWheel.position);
	}

}
