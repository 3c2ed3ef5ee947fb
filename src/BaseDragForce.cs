/*
 * Applies an aerodynamic drag force to a rigidbody on each physics step, using the fluid state
 * published by a DragForceManager. Subclasses supply eight world-space corners and a point where
 * the force is applied. The corners are projected onto a plane facing the fluid direction, and the
 * area of their convex hull scales the manager's force per unit area. A ray cast upwind can mark
 * the body as occluded; the outputs are then zeroed and no force is applied. SetRigidbody and Init
 * must run before the first FixedUpdate, and a manager must be assigned, because Calculate reads
 * all three directly.
 */
using EdyCommonTools;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public abstract partial class BaseDragForce : MonoBehaviour, IDragForce
{
    /// <summary>
    /// Layers that the upwind occlusion ray can hit.
    /// </summary>
    [FormerlySerializedAs("windObstaclesLayers")]
    [SerializeField]
    protected LayerMask occluderLayers;

    /// <summary>
    /// Length of the occlusion ray, which is also the length of the direction gizmo.
    /// </summary>
    [FormerlySerializedAs("obstacleDistance")]
    [SerializeField]
    protected float occluderDistance;


    /// <summary>
    /// Per-axis multiplier in the rigidbody's local axes, applied component by component to the
    /// fluid force. The constructor sets it to (1,1,1).
    /// </summary>
    [SerializeField]
    protected Vector3 asimetricDragCoefficient;

    public DragForceManager dragForceManager;
    protected Rigidbody rb;

    /// <summary>
    /// center, fluidDirection and vertices are refreshed in each Calculate pass that has velocity.
    /// The gizmo code reads them between steps.
    /// </summary>
    protected Vector3 center;
    protected Vector3 fluidDirection;
    protected Vector3[] vertices;

    /// <summary>
    /// Created in Init and null until then, which is why OnDrawGizmos skips drawing before
    /// initialisation.
    /// </summary>
    private ProjectedArea projectedArea;

    public Vector3 DragCoefficient => asimetricDragCoefficient;
    /// <summary>
    /// Without a manager these report zero velocity and a neutral gust of 1.
    /// </summary>
    public Vector3 DragMainVelocity => dragForceManager == null ? Vector3.zero : dragForceManager.mainVelocity;
    public float DragGustModifier => dragForceManager == null ? 1 : dragForceManager.GustModifier;
    public Vector3 DragFinalVelocity => dragForceManager == null ? Vector3.zero : dragForceManager.FinalVelocity;
    public Vector3 Force { get; private set; }
    public Vector3 LocalVelocity { get; private set; }
    public Vector3 LocalForce { get; private set; }
    public float ForceMagnitude { get; private set; }
    public float Area { get; private set; }
    public Vector3 WorldCentroid { get; private set; }
    public Vector3 AngleOfAttack { get; private set; }
    public bool HasOcclusion { get; private set; }
    /// <summary>
    /// Multiplies only the force handed to the rigidbody. Force and ForceMagnitude report the value
    /// before this correction.
    /// </summary>
    public float CorrectionFactor { get; protected set; }


    protected BaseDragForce()
    {
        asimetricDragCoefficient = Vector3.one;
    }

    /// <summary>
    /// The corners (in world space) of the volume that faces the wind.
    /// </summary>
    protected abstract Vector3[] GetVertices();

    /// <summary>
    /// The center (in world space) of the volume that faces the wind, where the force is applied.
    /// </summary>
    protected abstract Vector3 GetCenter();

    protected virtual void Init()
    {
        projectedArea = new ProjectedArea();
        CorrectionFactor = 1;
    }

    public void SetRigidbody(Rigidbody r)
    {
        rb = r;
    }

    public virtual void SetDragForceManager(DragForceManager manager)
    {
        dragForceManager = manager;
    }

    void FixedUpdate()
    {
        Calculate();
    }

    /// <summary>
    /// The order matters. Center and direction must be set before the occlusion ray uses them, the
    /// area must exist before the force scales by it, and the angle of attack reads the rotation
    /// computed in CalculateArea.
    /// </summary>
    private void Calculate()
    {
        if (!dragForceManager.HasVelocity)
        {
            ResetValues();
            return;
        }

        center = GetCenter();
        fluidDirection = dragForceManager.Direction;

        // The manager's gust-scaled velocity, expressed in the rigidbody's local axes.
        LocalVelocity = rb.transform.InverseTransformVector(dragForceManager.FinalVelocity);

        HasOcclusion = CalculateOcclusion();
        // Returning here skips CalculateArea, so the projection keeps last step's values.
        // WorldCentroid is not reset either.
        if (HasOcclusion)
        {
            ResetValues();
            return;
        }

        CalculateArea();
        CalculateForce();
        CalculateAngleOfAttack();
    }

    private void CalculateArea()
    {
        vertices = GetVertices();

        // The rigidbody's up vector is the LookRotation hint, so the projection plane rolls with
        // the body.
        projectedArea.Update(fluidDirection, rb.transform.up, vertices, center);
        Area = projectedArea.area;
        // The centroid is in the plane's local coordinates with z = 0; the projection matrix maps
        // it back to world space.
        WorldCentroid = projectedArea.projectionMatrix.MultiplyPoint3x4(projectedArea.centroid);
    }

    protected virtual void CalculateForce()
    {
        // When the manager works in world space its force is turned into local axes; otherwise it
        // is taken as already local.
        LocalForce = dragForceManager.space == Space.World ? InverseTransformVector(dragForceManager.ForceFluidDependent) : dragForceManager.ForceFluidDependent;
        // Example: a local force of (0,0,10), a coefficient of (1,1,0.5) and an area of 2 give
        // (0,0,5) and then (0,0,10).
        LocalForce = Vector3.Scale(LocalForce, asimetricDragCoefficient);
        LocalForce *= Area;

        Force = rb.transform.TransformVector(LocalForce);

        ForceMagnitude = Force.magnitude;

        // ForceMode.Force treats the vector as a continuous force over the physics step, applied
        // at the center rather than at the projected centroid.
        rb.AddForceAtPosition(Force * CorrectionFactor, center, ForceMode.Force);
    }

    private Vector3 InverseTransformVector(Vector3 v)
    {
        return rb.transform.InverseTransformVector(v);
    }

    public Vector3 TransformVector(Vector3 v)
    {
        return rb.transform.TransformVector(v);
    }

    private void CalculateAngleOfAttack()
    {
        // Combines the flow-facing rotation with the body's rotation; the Euler angles are in
        // degrees.
        Quaternion finalRotation = projectedArea.rotation * rb.transform.rotation;

        AngleOfAttack = finalRotation.eulerAngles;
    }

    /// <summary>
    /// The ray goes from the center against the flow, toward where the fluid comes from. Any
    /// collider on occluderLayers within occluderDistance counts as a shield.
    /// </summary>
    protected virtual bool CalculateOcclusion()
    {
        // First cast a ray to check occlusion
        bool occlusion = Physics.Raycast(center, -fluidDirection, occluderDistance, occluderLayers);

        return occlusion;
    }

    /// <summary>
    /// HasOcclusion and WorldCentroid are left as they are.
    /// </summary>
    private void ResetValues()
    {
        Area = 0;
        Force = Vector3.zero;
        LocalForce = Vector3.zero;
        LocalVelocity = Vector3.zero;
        ForceMagnitude = 0;
        AngleOfAttack = Vector3.zero;
    }

    /// <summary>
    /// The direction ray is drawn in world space. The hull, points and centroid are drawn under the
    /// projection matrix, so their x and y are plane coordinates.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (projectedArea == null) return;

        Matrix4x4 originalMatrix = Gizmos.matrix;

        DrawDirection();

        if (HasOcclusion) return;

        Gizmos.matrix = projectedArea.projectionMatrix;

        // Scales the nearest corner depth, so for example -2 becomes -2.2. This places the overlay
        // just upwind of the body when that depth is negative.
        float minZ = projectedArea.minZ * 1.1f;
        DrawProjectedPoints(minZ);
        DrawProjectedArea(minZ);
        DrawCentroid(minZ);

        Gizmos.matrix = originalMatrix;
    }

    private void DrawDirection()
    {
        Gizmos.color = HasOcclusion ? Color.red : Color.green;
        // The ray points upwind and is red when occluded, green otherwise.
        Gizmos.DrawRay(center, -dragForceManager.Direction * occluderDistance);
    }

    private void DrawProjectedPoints(float minZ)
    {
        Gizmos.color = Color.cyan;
        foreach (Vector2 point in projectedArea.projectedPoints)
        {
            Vector3 p = point;
            p.z = minZ;
            Gizmos.DrawSphere(p, 0.05f);
            // Points along -z in projection space, which is against the flow.
            Gizmos.DrawRay(p, -Vector3.forward);
        }
    }

    private void DrawProjectedArea(float minZ)
    {
        Gizmos.color = Color.blue;
        IList<Vector2> points = projectedArea.hull;
        int count = points.Count;

        for (int i = 0; i < count; i++)
        {
            Vector3 p1 = points[i];
            // The last vertex joins back to the first to close the outline.
            Vector3 p2 = i == count - 1 ? points[0] : points[i + 1];
            p1.z = p2.z = minZ;
            Gizmos.DrawLine(p1, p2);
        }
    }

    private void DrawCentroid(float minZ)
    {
        Gizmos.color = Color.white;
        Vector3 centroid = projectedArea.centroid;
        centroid.z = minZ;
        Gizmos.DrawSphere(centroid, 0.1f);
    }

    #region Projected Area

    private partial class ProjectedArea
    {
        /// <summary>
        /// projectedPoints holds all eight projected corners, including repeats, for the gizmos.
        /// hull receives the convex hull of the distinct ones.
        /// </summary>
        public Vector2[] projectedPoints;
        public List<Vector2> hull;
        private List<Vector2> distinctProjectedPoints;

        /// <summary>
        /// The projection loop reads exactly this many vertices, so GetVertices must return at
        /// least eight.
        /// </summary>
        private const int CORNER_COUNT = 8;

        public float area;
        public Vector2 centroid;
        /// <summary>
        /// The smallest depth along the flow axis over all corners, kept only for drawing.
        /// </summary>
        public float minZ;


        /// <summary>
        /// projectionMatrix maps plane-local points to world space; toLocalMatrix is its inverse
        /// and is used to project the corners.
        /// </summary>
        public Matrix4x4 projectionMatrix;
        private Matrix4x4 toLocalMatrix;
        public Quaternion rotation;

        public ProjectedArea()
        {
            projectedPoints = new Vector2[CORNER_COUNT];

            hull = new List<Vector2>(CORNER_COUNT);

            // projected points distandt
            distinctProjectedPoints = new List<Vector2>(CORNER_COUNT);

            area = 0;
        }

        /// <summary>
        /// The matrix must be built first because projection uses its inverse. Area and centroid
        /// are then taken from the ordered hull, not from the raw points.
        /// </summary>
        public void Update(Vector3 direction, Vector3 up, IList<Vector3> vertices, Vector3 center)
        {
            CalculateProjectedMatrixWithDirection(direction, up, center);
            CalculateProjectedLocalPoints(vertices);

            PolygonUtils.ConvexHull(distinctProjectedPoints, hull);
            area = PolygonUtils.AreaOfSortedPolygon(hull);
            centroid = PolygonUtils.CalculateCentroid(hull);
        }

        private void CalculateProjectedMatrixWithDirection(Vector3 direction, Vector3 up, Vector3 center)
        {
            // Local +z points along the flow, so dropping z is an orthographic projection onto the
            // plane across the flow.
            rotation = Quaternion.LookRotation(direction, up);

            projectionMatrix = Matrix4x4.TRS(center, rotation, Vector3.one);
            toLocalMatrix = projectionMatrix.inverse;
        }

        private void CalculateProjectedLocalPoints(IList<Vector3> vertex)
        {
            minZ = float.PositiveInfinity;
            distinctProjectedPoints.Clear();

            for (int i = 0; i < CORNER_COUNT; i++)
            {
                Vector3 p = toLocalMatrix.MultiplyPoint3x4(vertex[i]);

                // use this to calculate the real projected distantce
                if (p.z < minZ) minZ = p.z;

                p.z = 0;

                // we get rid of this ugly numbers floating point precision problems when there is a rotation going on
                p.x = p.x.Truncate(2);
                p.y = p.y.Truncate(2);

                projectedPoints[i] = p;

                // Vector2 equality removes repeats before the hull is built.
                if (!distinctProjectedPoints.Contains(p))
                {
                    distinctProjectedPoints.Add(p);
                }
            }
        }


    }

    #endregion
}
