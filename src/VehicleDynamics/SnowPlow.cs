/*
 * Moves a plow up and down within lift limits, hands the resulting snow depth and the vehicle
 * speed to its two blades, and runs the salt spreader. Each physics step it also pushes a snow
 * drag force against the vehicle body. The component stays disabled until SetVehiclePhysics
 * supplies the vehicle, since Update and FixedUpdate read it. Hydraulic failure and floating mode
 * both lower the active minimum lift and drive the plow down. Blade control must be enabled for
 * lift, turn and floating-mode commands to take effect.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
  public enum SnowPlowType
  {
    Spread,
    Plow,
    Wedge
  };

  public class SnowPlow : MonoBehaviour, ISnowPlow, IVehiclePhysicsReliant
  {
    [SerializeField] private SnowPlowType type;

    public SaltSpreader saltSpreader;
    /// <summary>
    /// x is the active lower lift limit, moved by failure and floating mode; y is the upper limit.
    /// </summary>
    private Vector2 currentLimits = Vector2.zero;

    [SerializeField] private float maxLiftSpeed = 5f;
    [SerializeField] private float maxDescendSpeed = 5f;

    [SerializeField] private float forceCorrectorFactor = 0.5f;
    [Range(0, 1)]
    [SerializeField] float initialTurnPercentage;

    [Range(0, 1)]
    [SerializeField] float initialLiftPercentage;

    [SerializeField] Vector2 liftLimits;
    [SerializeField] float forwardPos;

    [Header("Hydraulic Failure")]
    [SerializeField] float minLiftInFailure = -0.16f;

    [Header("Floating mode")]
    [SerializeField] float floatingModeLiftHeight = -0.04f;

    [SerializeField] Blade leftBlade;
    [SerializeField] Blade rightBlade;

    [SerializeField] float snowDensity;

    float snowHeight;

    float snowDiff;

    VehicleBase vehicle;

    public SnowPlowType Type => type;
    public Vector3 Position => transform.position;
    public Vector3 Forward => transform.forward;

    public IBlade LeftBlade => leftBlade;
    public IBlade RightBlade => rightBlade;

    public event Action OnChangeBladeMode;

    public float LiftInput { get; private set; }
    public float LiftPercentage { get; private set; }
    public float LiftSpeed { get; private set; }
    public float Lift { get; private set; }
    public float LiftFromMinimum { get; private set; }
    public float Range { get; private set; }

    public float Force { get; private set; }
    public float DragCoefficient { get; private set; }

    public bool IsHydraulicFailure { get; private set; }
    public bool IsInFloatingMode { get; private set; }
    public bool BladeControlEnabled { get; private set; }

    public ISaltSpreader SaltSpreader => saltSpreader;

    private void Awake()
    {
      this.enabled = vehicle != null;

      currentLimits.x = liftLimits.x;
      currentLimits.y = liftLimits.y;

      // Percentage 0 starts at the top: limits (-0.2, 0.8) with 0.5 give a lift of 0.3.
      Lift = Mathf.Lerp(currentLimits.y, currentLimits.x, initialLiftPercentage);


      saltSpreader.Init();
      ConfigureBlades();

    }

    private void ConfigureBlades()
    {
      leftBlade.Configure(-1, initialTurnPercentage, false);
      // The right blade's percentage mapping is inverted only for the Plow type.
      rightBlade.Configure(1, initialTurnPercentage, type == SnowPlowType.Plow);
    }

    public void SetLiftInput(float lift)
    {
      // Without lift ability the input is forced to -1 so the plow keeps descending; otherwise a
      // new value is taken only when blade control is enabled, and the previous input stays when
      // it is not.
      LiftInput = CanLift() ? CanMove() ? lift : LiftInput : -1;
    }

    private bool CanLift()
    {
      return !IsHydraulicFailure && !IsInFloatingMode;
    }

    private bool CanMove()
    {
      return BladeControlEnabled;
    }

    public void SetTurnInput(float left, float right)
    {
      if (CanMove() == false)
      {
        leftBlade.TurnInput = leftBlade.TurnInput;
        rightBlade.TurnInput = rightBlade.TurnInput;
        return;
      }

      // Spread lets each stick turn its own blade; other types drive both blades from the left
      // stick with opposite signs, so 0.5 gives -0.5 on the left and 0.5 on the right.
      if (type == SnowPlowType.Spread)
      {
        leftBlade.TurnInput = left;
        rightBlade.TurnInput = right;
      }
      else
      {
        leftBlade.TurnInput = -left;
        rightBlade.TurnInput = left;
      }
    }



    void Update()
    {
      // Lift runs first because the snow depth reads the local position it sets, and the blades
      // need that depth.
      UpdateLift();
      AffectedHeight();
      leftBlade.UpdateBlade(snowDiff, vehicle.speed);
      rightBlade.UpdateBlade(snowDiff, vehicle.speed);
      saltSpreader.UpdateSaltPreader();
    }

    private void UpdateLift()
    {
      float maxSpeed = LiftInput > 0 ? maxLiftSpeed : maxDescendSpeed;
      this.LiftSpeed = LiftInput * maxSpeed;
      var deltaLift = LiftSpeed * Time.deltaTime;
      this.Lift += deltaLift;
      ClampLift();

      transform.localPosition = Vector3.up * Lift + Vector3.forward * forwardPos;
      // This percentage runs bottom to top over the configured limits, the reverse of Awake: a
      // starting percentage of 0.25 with (-0.2, 0.8) gives Lift 0.55, which reads back as 0.75.
      this.LiftPercentage = Mathf.InverseLerp(liftLimits.x, liftLimits.y, this.Lift);
      this.Range = liftLimits.y - liftLimits.x;
      this.LiftFromMinimum = this.LiftPercentage * Range;
    }

    private void ClampLift()
    {
      if (Lift > currentLimits.y)
      {
        Lift = currentLimits.y;
        LiftSpeed = 0f;
      }
      else if (Lift < currentLimits.x)
      {
        Lift = currentLimits.x;
        LiftSpeed = 0f;
      }
    }

    private void AffectedHeight()
    {
      var localLift = transform.localPosition.y;
      // A plow below its origin counts as height 0: snow 0.3 with lift 0.1 gives 0.2, and with
      // lift -0.05 gives 0.3; more lift than snow gives 0.
      snowDiff = snowHeight - (localLift < 0 ? 0 : localLift);
      snowDiff = Mathf.Max(0, snowDiff);
    }

    private void FixedUpdate()
    {
      CalculateDragForce();
    }

    private void CalculateDragForce()
    {
      var speed = vehicle.speed;
      CalculateDragCoefficient();

      float area = leftBlade.AffectedArea + rightBlade.AffectedArea;
      // Drag-equation form: density 300, speed 10, coefficient 1, area 0.4 and factor 0.5 give 0.5
      // × 300 × 100 × 1 × 0.4 × 0.5 = 3000, applied toward the body's local back.
      float force = 0.5f * snowDensity * speed * speed * DragCoefficient * area;
      force *= forceCorrectorFactor;
      this.Force = force;

      vehicle.cachedRigidbody.AddRelativeForce(Vector3.back * force );
    }

    private void CalculateDragCoefficient()
    {
      // Maps 180 minus both turns from 90..270 onto 0.5..1.5, clamped: two straight blades give
      // 180 and a coefficient of 1.0.
      var angle = 180 - leftBlade.Turn - rightBlade.Turn;
      var percentage = Mathf.InverseLerp(90, 270, angle);
      this.DragCoefficient = Mathf.Lerp(0.5f, 1.5f, percentage);
    }

    public void SetHydraulicFailure(bool isFailure)
    {
      IsHydraulicFailure = isFailure;

      if (IsHydraulicFailure)
      {
        currentLimits.x = minLiftInFailure;
        LiftInput = -1;

      }
      else
      {
        // Clearing a failure returns to the floating-mode minimum if floating is on, and stops
        // lift input.
        currentLimits.x = IsInFloatingMode ? floatingModeLiftHeight : liftLimits.x;
        LiftInput = 0;
      }
    }

    public void SetFloatingMode(bool isInFloatingMode)
    {
      if (CanMove() == false) return;

      // Raises OnChangeBladeMode even when the value is unchanged; the limits move only without a
      // failure, so a failure's minimum is kept.
      IsInFloatingMode = isInFloatingMode;

      if (ObjectUtil.IsNotNull(OnChangeBladeMode))
      {
        OnChangeBladeMode();
      }

      if(IsHydraulicFailure == false)
      {
        if (IsInFloatingMode)
        {
          currentLimits.x = floatingModeLiftHeight;
          LiftInput = -1;
        }
        else {
          currentLimits.x = liftLimits.x;
        }
      }

    }

    public void SetSnowHeight(float snowHeight)
    {
      this.snowHeight = snowHeight;
    }

    public void SetVehiclePhysics(VehicleBase vehiclebase)
    {
      this.vehicle = vehiclebase;
      // Enables the component that Awake disabled while the vehicle was missing.
      this.enabled = true;
    }

    public void EnableBladeControl(bool bladeControlEnabled)
    {
      BladeControlEnabled = bladeControlEnabled;
    }
  }
}
