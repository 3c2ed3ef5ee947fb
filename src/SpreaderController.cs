/*
 * Drives ConfigurableJoint targets for a spreader rig from inspector sliders on every physics
 * step. FixedUpdate writes rotations about local X for the arm, both rotors and every twist lock.
 * It also writes target positions for the arm extension along Z and for the two spreader halves
 * along X. The joints' own drives then move the bodies toward these targets. No state is kept
 * beyond the slider values.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controlador "temporal de testeo" de las secciones del spreader. 
/// Se usan los targetRotation y targetPosition dentro del player rigidbody configurable para controlar la noción de ejes de limitación
/// </summary>
public class SpreaderController : MonoBehaviour {

    [Header("Pieces")]
    public ConfigurableJoint arm;
    public ConfigurableJoint armExt;
    public ConfigurableJoint rotorA;
    public ConfigurableJoint rotorB;
    public ConfigurableJoint spreaderRight;
    public ConfigurableJoint spreaderLeft;
    public List<ConfigurableJoint> twistLockList;

    [Header("Controllers")]
    [Range(0.0f, 45.0f)]
    public float armRotation;
    [Range(-1.0f, 1.0f)]
    public float armExtension;
    [Range(90.0f, 0.0f)]
    public float spreaderRotorA;
    /// <summary>
    /// Values wrap through the quaternion, so 360, 720 and 1080 give the same target as 0.
    /// </summary>
    [Range(0.0f, 1080.0f)]
    public float spreaderRotorB;
    [Range(-0.5f, 0.5f)]
    public float spreaderExtension;
    [Range(0.0f, 90.0f)]
    public float twistLock;

    void Start () {
		
	}

    private void FixedUpdate()
    {
        ArmRotation();
        ArmExtension();

        RotorA();
        RotorB();

        SpreaderExtension();

        TwistLock();
    }

    void ArmRotation() {
        // A default Quaternion is all zeros, and setting eulerAngles overwrites every component.
        Quaternion quaternion = new Quaternion();
        quaternion.eulerAngles = new Vector3(armRotation, 0, 0);
        arm.targetRotation = quaternion;
    }

    void ArmExtension()
    {
        armExt.targetPosition = new Vector3(0, 0, armExtension);
    }

    void RotorA()
    {
        Quaternion quaternion = new Quaternion();
        quaternion.eulerAngles = new Vector3(spreaderRotorA, 0, 0);
        rotorA.targetRotation = quaternion;
    }

    void RotorB()
    {
        Quaternion quaternion = new Quaternion();
        quaternion.eulerAngles = new Vector3(spreaderRotorB, 0, 0);
        rotorB.targetRotation = quaternion;
    }

    void SpreaderExtension()
    {
        spreaderRight.targetPosition = new Vector3(spreaderExtension, 0, 0);
        // Negated so the halves move apart or together. For example, 0.3 gives +0.3 on the right
        // and -0.3 on the left.
        spreaderLeft.targetPosition = new Vector3(-spreaderExtension, 0, 0);
    }

    void TwistLock()
    {
        // One rotation is built and copied into each twist lock, so they all share the same angle.
        Quaternion quaternion = new Quaternion();
        quaternion.eulerAngles = new Vector3(twistLock, 0, 0);

        for (int i = 0; i < twistLockList.Count; i++)
        {
            twistLockList[i].targetRotation = quaternion;
        }
    }
}
