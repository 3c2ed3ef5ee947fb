/*
 * Simulates one plow blade that turns about its vertical axis within angle limits. From the turn,
 * the snow depth and the vehicle speed it derives how much snow the blade meets, how fast it
 * removes it and how far it throws it, plus the blade's local bounds and tip position. Configure
 * sets the side sign and the starting angle, then UpdateBlade runs each frame with the turn first,
 * because every later step reads Turn. The side sign positionCorrection mirrors rotation, offsets
 * and bounds, so one component serves both sides.
 */
using UnityEngine;

namespace VehicleDynamics
{
  public partial class Blade : MonoBehaviour, IBlade
  {
    [SerializeField] private float positionCorrection;
    [SerializeField] private float maxTurnSpeed = 1;
    [SerializeField] private Vector2 turnLimits;
    [SerializeField] private Vector3 size;

    private Vector3 offset;

    private BoxCollider boxCollider;
    private float snowDiff;
    private float speed;
    private TrapezoidalQuadrature integral;

    private Bounds localBounds;
    /// <summary>
    /// Copy of turnLimits, swapped when Configure is told the percentage runs inverted; only the
    /// percentage mapping uses it, while clamping still uses turnLimits.
    /// </summary>
    private Vector2 percentageLimits;

    public float TurnInput { get; set; }

    public float TurnPercentage { get; private set; }
    public float TurnSpeed { get; private set; }
    public float Turn { get; private set; }
    public float TurnFromMinimum { get; private set; }
    public float Range { get; private set; }
    public float AffectedArea { get; private set; }
    public float AffectedHeight { get; private set; }
    public float ThrowingDistance { get; private set; }
    public float RemovingRate { get; private set; }
    public float SnowRemovedAccumulated { get; private set; }
    public Bounds LocalBounds => localBounds;
    public Vector3 LimitPosition { get; private set; }

    public void Configure(float positionCorrection, float initialTurnPercentage, bool percentageInverted)
    {
      this.positionCorrection = positionCorrection;

      percentageLimits.x = percentageInverted ? turnLimits.y : turnLimits.x;
      percentageLimits.y = percentageInverted ? turnLimits.x : turnLimits.y;

      // Percentage 0 maps to percentageLimits.y and 1 to x: with turnLimits (-30, 30) and 0.25,
      // Turn starts at 15, or -15 when inverted.
      var turn = Mathf.Lerp(percentageLimits.y, percentageLimits.x, initialTurnPercentage);
      this.Turn = turn;
    }

    private void Awake()
    {
      localBounds = new Bounds();
      offset = Vector3.zero;

      // Centres the gizmo box half a width to the blade's side, so the box grows from the pivot
      // toward +x for a side sign of 1 and toward -x for -1.
      offset.x = positionCorrection * 0.5f * size.x;
      offset.y = 0.5f * size.y;

      integral = new TrapezoidalQuadrature();
    }

    public void UpdateBlade(float snowDiff, float speed)
    {
      this.snowDiff = snowDiff;
      // Negative speed counts as standing still, so reversing removes no snow and throws nothing.
      this.speed = Mathf.Max(0, speed);

      UpdateTurn();
      CalculatedAffectedArea();
      CalculateSnowRemoved();
      CalculateThrowingDistance();
      CalculateBounds();
      CalculateLimitPosition();
    }

    private void UpdateTurn()
    {
      this.TurnSpeed = TurnInput * maxTurnSpeed;
      var deltaTurn = this.TurnSpeed * Time.deltaTime;
      this.Turn += deltaTurn;
      // Clamping zeroes TurnSpeed at a limit, so the reported speed drops to 0 even while input
      // keeps pushing.
      ClampTurn();

      transform.localRotation = Quaternion.Euler(Vector3.up * this.Turn * positionCorrection);
      // Inverse of the Configure mapping: Turn 15 within (-30, 30) gives 0.25. Range adds the
      // absolute limits (60 here), and TurnFromMinimum is 0.25 × 60 = 15.
      this.TurnPercentage = Mathf.InverseLerp(percentageLimits.y, percentageLimits.x, this.Turn);
      this.Range = Mathf.Abs(turnLimits.x) + Mathf.Abs(turnLimits.y);
      this.TurnFromMinimum = this.TurnPercentage * Range;
    }

    private void ClampTurn()
    {
      if (this.Turn > turnLimits.y)
      {
        this.Turn = turnLimits.y;
        this.TurnSpeed = 0;
      }
      else if (this.Turn < turnLimits.x)
      {
        this.Turn = turnLimits.x;
        this.TurnSpeed = 0;
      }
    }

    private void CalculatedAffectedArea()
    {
      AffectedHeight = Mathf.Min(snowDiff, size.y);
      // Blade width projected across travel times the buried height: turn 60°, height 0.2 and
      // width 2 give 0.5 × 0.2 × 2 = 0.2.
      AffectedArea = Mathf.Cos(this.Turn * Mathf.Deg2Rad) * AffectedHeight * size.x;
    }

    private void CalculateSnowRemoved()
    {
      RemovingRate = AffectedArea * speed;
      // Passes this frame's rate and duration to the quadrature object and publishes its SumArea
      // as the running total.
      integral.Update(RemovingRate, Time.deltaTime);
      SnowRemovedAccumulated = integral.SumArea;
    }

    private void CalculateThrowingDistance()
    {
      var y = speed * Mathf.Sin(this.Turn * Mathf.Deg2Rad);
      // Square of the sideways speed component over 9.81: speed 10 at 30° gives 5² / 9.81 ≈ 2.55,
      // and a straight blade throws 0.
      this.ThrowingDistance = y * y / 9.81f;
    }

    private void CalculateBounds()
    {
      var angle = this.Turn * positionCorrection * Mathf.Deg2Rad;
      var hypmax = this.size.x;
      var minVect = Vector3.zero;
      var maxVect = Vector3.zero;
      var xBorder = hypmax * Mathf.Cos(angle) * positionCorrection;
      var zBorder = hypmax * Mathf.Sin(angle) * -1 * positionCorrection;

      // The bounds span from the pivot to the blade tip, and each axis goes to min or max by its
      // sign, so SetMinMax gets min ≤ max; width 2 at 30° gives x ±1.73 and z -1 on either side.
      if (xBorder > 0)
      {
        maxVect.x = xBorder;
      }
      else
      {
        minVect.x = xBorder;
      }

      if (zBorder > 0)
      {
        maxVect.z = zBorder;
      }
      else
      {
        minVect.z = zBorder;
      }

      // The top is taken one blade height above the pivot in world space and brought into local
      // space, so a tilted vehicle changes the box height; the bottom stays at 0.
      var globalMaxHeight = transform.position;
      globalMaxHeight.y += size.y;

      var localMaxHeight = transform.InverseTransformPoint(globalMaxHeight);

      maxVect.y = localMaxHeight.y;

      this.localBounds.SetMinMax(minVect, maxVect);
    }

    private void CalculateLimitPosition()
    {
      var limit = this.size;
      // Tip point (side × width, height, depth) in blade space, converted to world space after
      // this frame's rotation.
      limit.x = positionCorrection * limit.x;
      LimitPosition = this.transform.TransformPoint(limit);
    }

    private void OnDrawGizmos()
    {
      Gizmos.matrix = Matrix4x4.identity;
      Gizmos.color = Color.green;
      Gizmos.DrawSphere(LimitPosition, 0.1f);

      Gizmos.matrix = transform.localToWorldMatrix;
      Gizmos.color = new Color(0.7f, 0.37f, 0.57f, 0.5f);
      Gizmos.DrawCube(offset, size);

      Gizmos.color = new Color(1, 1f, 1f, 0.8f);
      Gizmos.DrawCube(new Vector3(offset.x, (AffectedHeight) / 2, offset.z), new Vector3(size.x, AffectedHeight, size.z));

      Gizmos.color = Color.blue;
      Gizmos.DrawRay(Vector3.right * offset.x * 2, Vector3.forward * ThrowingDistance);

      // Strips the blade's own rotation so the bounds are drawn in the frame they were computed
      // in.
      Quaternion rot = transform.rotation * Quaternion.Inverse(transform.localRotation);
      Gizmos.matrix = Matrix4x4.TRS(transform.position, rot, Vector3.one);

      Gizmos.color = Color.yellow;
      Gizmos.DrawWireCube(localBounds.center, localBounds.size);
      Gizmos.DrawSphere(localBounds.min, 0.05f);
      Gizmos.DrawSphere(localBounds.max, 0.05f);

      Gizmos.matrix = Matrix4x4.identity;
    }

    private void OnValidate()
    {
      // Same offset as Awake, so the gizmo follows inspector edits.
      offset = Vector3.zero;

      offset.x = positionCorrection * 0.5f * size.x;
      offset.y = 0.5f * size.y;
    }
  }
}
