/*
 * Publishes, once per physics step, the fluid state that drag components read: direction,
 * gust-scaled velocity and speed, and a force per unit area of 0.5·density·v·|v|. With zero
 * mainVelocity it clears these values and resets its own rotation; otherwise it turns its
 * transform to face the flow.
 */
using EdyCommonTools;
using UnityEngine;
using UnityEngine.Serialization;

public partial class DragForceManager : MonoBehaviour
{
    public Space space;
    [FormerlySerializedAs("airDensity")]
    public float density;
    public Vector3 mainVelocity;

    [Header("Gust")]
    public bool hasGusts;
    [SerializeField]
    public ComplexNoise noise;

    public Vector3 FinalVelocity { get; private set; }
    public float GustModifier { get; private set; }
    public Vector3 Direction { get; private set; }
    public float FinalSpeed { get; private set; }

    public Vector3 ForceFluidDependent { get; private set; }
    public bool HasVelocity { get; private set; }

    public void FixedUpdate()
    {
        // The check is an exact comparison, so any nonzero component counts as having velocity.
        HasVelocity = mainVelocity != Vector3.zero;

        if (!HasVelocity)
        {
            ForceFluidDependent = Vector3.zero;
            Direction = Vector3.zero;
            transform.rotation = Quaternion.identity;
            FinalSpeed = 0;
            return;
        }

        Direction = mainVelocity.normalized;
        transform.rotation = Quaternion.LookRotation(Direction);

        CalculateGust();
        
        FinalVelocity = mainVelocity * GustModifier;
        FinalSpeed = FinalVelocity.magnitude;

        // F = 1/2 Cd * rho * A * V^2
        ForceFluidDependent = (1 / 2.0f) * density * (FinalVelocity * FinalSpeed);
    }

    private void CalculateGust()
    {
        if (!hasGusts)
        {
            GustModifier = 1;
            return;
        }

        // The noise is sampled at game time, and its result becomes a multiplier on mainVelocity.
        noise.Update(Time.time);
        GustModifier = noise.finalValue;
    }
}
