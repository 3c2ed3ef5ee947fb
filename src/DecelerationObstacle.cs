/*
 * Slows a rigidbody when a forward raycast finds an obstacle within maxDistance. On each physics
 * step, the hit distance becomes a factor from 0 to 1 through a bias and gain curve, and that
 * factor times k sets both linear and angular drag. The opposing force it also computes feeds the
 * debug fields and the gizmo. When the ray stops hitting, drag is reset to zero once.
 */
using UnityEngine;
using VehicleDynamics;

public partial class DecelerationObstacle : MonoBehaviour
{
    [Header("Settings")]
    public Rigidbody rb;
    public IWheels wheels;
    [HideInInspector]
    public float starting_k;
    public float k;
    public LayerMask layers;
    public float maxDistance;
    public bool applyInReverse = true;
    public bool applyOnlyInLongitudinal = false;

    [Range(0.01f, 0.99f)]
    public float bias = 0.1f;

    [Range(0.01f, 0.99f)]
    public float gain = 0.5f;

    public bool drawGizmos = true;

    private RaycastHit hit;

    [Header("Debug Values")]
    public bool hasCollided;
    public float factor;
    public float distance;
    public bool isDecelerating;
    public Vector3 point;
    public Vector3 direction;
    public Vector3 localVelocity;
    public Vector3 localForce;

    void Start()
    {
        starting_k = k;
    }

    void FixedUpdate()
    {
        hasCollided = Physics.Raycast(transform.position, transform.forward, out hit, maxDistance, layers, QueryTriggerInteraction.Ignore);

        if (hasCollided)
        {
            point = hit.point;
            isDecelerating = true;
            distance = hit.distance;
            AddForce(rb);
        }
        else
        {
            direction = Vector3.zero;
            localForce = Vector3.zero;
            localVelocity = Vector3.zero;
            // Drag is reset only on the step where the ray loses its hit, so drag set elsewhere is
            // not overwritten on every step.
            if (isDecelerating)
            {
                rb.angularDrag = 0;
                rb.drag = 0;
            }
            isDecelerating = false;
        }
    }


    private void AddForce(Rigidbody rb)
    {
        //FORCE IN THE NEGATIVE DIRECTION OF THE VELOCITY
        localVelocity = rb.velocity;
        localVelocity = rb.transform.InverseTransformVector(localVelocity);

        factor = GetFactor(distance);
        direction = Vector3.zero;

        // With applyInReverse off, moving backward in local z produces no force.
        if (!applyInReverse)
            if (localVelocity.z < 0)
                localForce = Vector3.zero;
            else
                localForce = -localVelocity * k * factor;
        else
            localForce = -localVelocity * k * factor;

        if (applyOnlyInLongitudinal)
        {
            localForce.x = 0f;
            localForce.y = 0f;
            direction = Vector3.left * localForce.z;
        }

        // Drag applies unless applyInReverse is off and the average wheel angular velocity is -1
        // or lower.
        if (GetWheelsAngularVelocity() > -1 || applyInReverse)
        {
            rb.angularDrag = k * factor;
            rb.drag = k * factor;
        }
        else
        {
            rb.angularDrag = 0;
            rb.drag = 0;
        }
    }

    public float GetFactor(float distance)
    {
        // InverseLerp from maxDistance down to 0 gives 1 at contact and 0 at the end of the ray;
        // for example, maxDistance 4 and distance 1 give 0.75.
        float f = Mathf.InverseLerp(maxDistance, 0, distance);
        f = GetBias(f, bias);
        f = GetGain(f, gain);
        return f;
    }

    float GetBias(float t, float bias)
    {
        // With bias 0.5 the curve is linear, and lower values bend t downward; for example, t 0.5
        // with bias 0.1 gives 0.5/(8*0.5+1)=0.1.
        return t / ((1 / bias - 2) * (1 - t) + 1);
    }

    float GetGain(float t, float gain)
    {
        // Applies the bias to each half, mirrored, so 0, 0.5 and 1 map to themselves and gain
        // shapes the S curve between them.
        if (t < 0.5)
            return GetBias(t * 2, gain) / 2;
        else
            return GetBias(t * 2 - 1, 1 - gain) / 2 + 0.5f;
    }

    void OnDrawGizmos()
    {
        if (!drawGizmos)
            return;

        Gizmos.color = Color.green;

        Gizmos.DrawRay(transform.position, transform.forward * maxDistance);

        if (isDecelerating)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(point, .1f);
            Gizmos.DrawLine(transform.position, point);
        }

        Gizmos.matrix = transform.localToWorldMatrix;

        // The curve height is log10 of k, so a k of 100 draws cubes up to 2 units high; a k of 1
        // or less gives zero or negative height.
        float height = k;
        height = Mathf.Log10(height);
        float inc = 0.05f;
        for (float i = 0; i <= maxDistance; i += inc)
        {
            DrawCurveNode(i, inc, height);
        }

        Gizmos.DrawRay(Vector3.zero, localForce * 10);

        Gizmos.matrix = Matrix4x4.identity;
    }

    void DrawCurveNode(float d, float inc, float height)
    {
        float f = GetFactor(d);
        Color c = Color.Lerp(Color.white, Color.red, f);

        // The cube whose span holds the current hit distance is drawn green.
        if (isDecelerating && IsInRange(distance, d, d + inc))
        {
            c = Color.green;
        }

        Gizmos.color = c;

        Vector3 position = Vector3.forward * (d + .5f * inc);
        Vector3 scale = f * height * Vector3.up;
        Gizmos.DrawCube(position + scale, Vector3.one * inc);
    }

    public static bool IsInRange(float value, float min, float max)
    {
        return value >= min && value <= max;
    }

    void OnValidate()
    {
        // A floor of 0.1 keeps the curve loop and the InverseLerp range non-empty.
        maxDistance = Mathf.Max(0.1f, maxDistance);
    }

    float GetWheelsAngularVelocity()
    {
        float x = 0;
        foreach (var wheel in wheels.WheelStates()) x += wheel.angularVelocity;
        return x / wheels.WheelStates().Length;
    }
}
