/*
 * Runs a combined cruise control and speed limiter on top of the vehicle controller's speedControl
 * settings. State is a Mode plus a Status. Preselect cycles the mode, and the ActiveAndSet methods
 * arm it with a memorized or current speed. Deactive, an engine stop, the preselection timeout, or
 * brake, clutch and retarder input drop it. SetModeAndStatus is where mode and status change; it
 * raises the change events and writes the limiter and cruise flags to the controller.
 * SetVehiclePhysics must run first, since the other members read the controller, and it captures
 * the controller's own limiter as a default ceiling.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
  public class SpeedControlDevice : MonoBehaviour, ISpeedControlDevice, IVehiclePhysicsReliant
  {
    public enum Status
    {
      Deactive,
      Preselected,
      Active
    }

    public enum Mode
    {
      CruiseControl,
      SpeedLimiter,
      None,
    }

    /// <summary>
    /// Time.timeSinceLevelLoad when Preselected was entered, 0 otherwise.
    /// </summary>
    private float preselectedTimeStamp;
    private const float PRESELECTED_TIMEOUT = 5;

    private FilteredSignalEdge movingFasterThanSpeedLimitAnalysis;

    private const float SPEED_LIMIT_WARNING_THROTTLE = 0.9f;
    private const float SPEED_LIMIT_WARNING_DIFF = 0.8333334f; // 3km/h

    private const float SPEED_LIMIT_INCREASE = 0.2777778f;

    private const float SPEED_LIMIT_INCREASE_MULT = 1.388889f;


    private const float CRUISE_SPEED_INCREASE = 0.2777778f;
    private const float CRUISE_SPEED_INCREASE_CONTINUOUS = 1.388889f;

    /// <summary>
    /// Lowest target speed accepted, in the units of Utils.SpeedInMeterPerSecond; the controller
    /// also receives it as its cruise minimum.
    /// </summary>
    private const float MIN_VALID_SPEED = 5.555556f;

    /// <summary>
    /// A memorized speed below this counts as unset.
    /// </summary>
    private const float ZERO = 0.001f;

    private VPVehicleController vehicleController;

    /// <summary>
    /// The controller's own limiter state, captured at setup. When it was on, its limit is a
    /// ceiling that no chosen limit may exceed, and it is written back whenever the device is not
    /// actively limiting.
    /// </summary>
    private bool speedLimiterActiveByDefault = false;

    private float speedLimitByDefault = 0;
    public Mode CurrentMode { get; private set; }

    public bool IsCruiseControlEnabled { get; private set; }
    public bool IsSpeedLimiterEnabled { get; private set; }
    /// <summary>
    /// Reads and writes go straight to the controller, so changes made there show up here.
    /// </summary>
    public bool IsCruiseControlActive
    {
      get
      {
        return vehicleController.speedControl.cruiseControl;
      }
      private set
      {
        this.vehicleController.speedControl.cruiseControl = value;
      }
    }

    public bool IsSpeedLimiterActive
    {
      get
      {
        return vehicleController.speedControl.speedLimiter;
      }
      private set
      {
        this.vehicleController.speedControl.speedLimiter = value;
      }
    }

    public Status CurrentStatus { get; private set; }
    public bool IsPreselected => CurrentStatus == Status.Preselected;
    public bool IsActive => CurrentStatus == Status.Active;
    public float TargetSpeedInKmH
    {
      get
      {
        if (CurrentMode == Mode.SpeedLimiter)
        {
          return SpeedLimit * Utils.MeterPerSecond2KilometerPerHour;
        }
        else if (CurrentMode == Mode.CruiseControl)
        {
          return CruiseSpeed * Utils.MeterPerSecond2KilometerPerHour;
        }
        return 0;
      }
    }
    public float SpeedLimit
    {
      get
      {
        return vehicleController.speedControl.speedLimit;
      }
      private set
      {
        this.vehicleController.speedControl.speedLimit = value;
      }
    }
    public float CruiseSpeed
    {
      get
      {
        return vehicleController.speedControl.cruiseSpeed;
      }

      private set
      {
        this.vehicleController.speedControl.cruiseSpeed = value;
      }
    }

    public bool IsTriyingMoveFasterThanSpeedLimit { get; private set; }

    public event System.Action OnModeChanged;
    public event System.Action OnStatusChanged;
    public event System.Action OnTryingMoveFasterThanSpeedLimit;

    public void SetVehiclePhysics(VehicleBase vehiclebase)
    {
      // The cast throws InvalidCastException if the vehicle is not a VPVehicleController.
      vehicleController = (VPVehicleController)vehiclebase;
      vehicleController.speedControl.minSpeedForCC = MIN_VALID_SPEED;
      // Defaults are captured before SetModeAndStatus, which restores them.
      speedLimiterActiveByDefault = vehicleController.speedControl.speedLimiter;
      speedLimitByDefault = vehicleController.speedControl.speedLimit;

      SetModeAndStatus(Mode.None, Status.Deactive);
      SpeedLimit = speedLimiterActiveByDefault ? speedLimitByDefault : 0;
      CruiseSpeed = 0;

      movingFasterThanSpeedLimitAnalysis = new FilteredSignalEdge(() => IsTriyingMoveFasterThanSpeedLimit, 0.1f, 2);
    }

    void Update()
    {
      // The mode check stops a stopped engine from rewriting the controller flags every frame once
      // already off.
      if (Utils.IsEngineWorking(vehicleController) == false && CurrentMode != Mode.None)
      {
        Deactive();
      }

      CheckPreselectedTimeOut();
    }

    private void CheckPreselectedTimeOut()
    {
      // Preselected at 12 s, the device deactivates on the first frame past 17 s.
      if (this.IsPreselected &&
        Time.timeSinceLevelLoad - this.preselectedTimeStamp > PRESELECTED_TIMEOUT)
      {
        Deactive();
      }
    }

    /// <summary>
    /// The enabled flags only decide which modes Preselect offers; they neither activate nor drop
    /// the current mode.
    /// </summary>
    public void SetCruiseControlEnabled(bool e)
    {
      this.IsCruiseControlEnabled = e;
    }

    public void SetSpeedLimiterEnabled(bool e)
    {
      this.IsSpeedLimiterEnabled = e;
    }

    public void Preselect()
    {
      var nextMode = CalculateNextPreselectedMode();

      if (nextMode == Mode.None)
      {
        Deactive();
        return;
      }

      SetModeAndStatus(nextMode, Status.Preselected);
    }

    /// <summary>
    /// With both enabled the cycle is None, SpeedLimiter, CruiseControl, then None; from
    /// CruiseControl, or when the next step is disabled, the result is None, which Preselect turns
    /// into Deactive.
    /// </summary>
    private Mode CalculateNextPreselectedMode()
    {
      if (this.IsSpeedLimiterEnabled == false
        && this.IsCruiseControlEnabled == false)
      {
        return Mode.None;
      }

      if (this.CurrentMode == Mode.None)
      {
        return this.IsSpeedLimiterEnabled ? Mode.SpeedLimiter : Mode.CruiseControl;
      }
      else if (this.CurrentMode == Mode.SpeedLimiter)
      {
        return this.IsCruiseControlEnabled ? Mode.CruiseControl : Mode.None;
      }

      return Mode.None;
    }

    public void ActiveAndSetMemorizedSpeedAsSpeedLimit()
    {
      // SetModeAndStatus writes the default limit back whenever the device is not actively
      // limiting. A limit equal to that default, like one near 0, therefore means no user limit is
      // stored, and the current speed is used instead.
      if (this.SpeedLimit < ZERO
        || (speedLimiterActiveByDefault && this.SpeedLimit == speedLimitByDefault))
      {
        ActiveAndSetCurrentSpeedAsSpeedLimit();
        return;
      }

      ActiveAndSetSpeedLimit(SpeedLimit);
    }

    public void ActiveAndSetCurrentSpeedAsSpeedLimit()
    {
      ActiveAndSetSpeedLimit(Utils.SpeedInMeterPerSecond(vehicleController));
    }

    private void ActiveAndSetSpeedLimit(float newSpeed)
    {
      // Rejects speeds below the minimum or above the default ceiling without changing anything.
      if (newSpeed < MIN_VALID_SPEED || (speedLimiterActiveByDefault && newSpeed > speedLimitByDefault))
      {
        return;
      }

      // Keeps the preselected mode, and SetSpeed writes that mode's speed. With mode None, the
      // status turns Active, the controller stays at its defaults and no speed is stored.
      SetModeAndStatus(CurrentMode, Status.Active);
      SetSpeed(newSpeed);
    }

    public void ActiveAndSetMemorizedSpeedAsCruiseSpeed()
    {
      if (this.CruiseSpeed < ZERO)
      {
        ActiveAndSetCurrentSpeedAsCruiseSpeed();
        return;
      }

      ActiveAndSetCruiseSpeed(CruiseSpeed);
    }

    public void ActiveAndSetCurrentSpeedAsCruiseSpeed()
    {
      ActiveAndSetCruiseSpeed(Utils.SpeedInMeterPerSecond(vehicleController));
    }

    private void ActiveAndSetCruiseSpeed(float newSpeed)
    {
      if (newSpeed < MIN_VALID_SPEED)
      {
        return;
      }

      SetModeAndStatus(CurrentMode, Status.Active);
      SetSpeed(newSpeed);
    }

    private void SetSpeed(float newSpeed)
    {
      if (CurrentMode == Mode.SpeedLimiter)
      {
        SpeedLimit = newSpeed;
      }
      else if (CurrentMode == Mode.CruiseControl)
      {
        CruiseSpeed = newSpeed;
      }
    }

    public void Deactive()
    {
      SetModeAndStatus(Mode.None, Status.Deactive);
    }

    public void IncreaseSpeedLimit()
    {
      ChangeSpeedLimit(SPEED_LIMIT_INCREASE);
    }

    public void LongIncreaseSpeedLimit()
    {
      ChangeSpeedLimit(SPEED_LIMIT_INCREASE_MULT);
    }

    public void DecreaseSpeedLimit()
    {
      ChangeSpeedLimit(-SPEED_LIMIT_INCREASE);
    }

    public void LongDecreaseSpeedLimit()
    {
      ChangeSpeedLimit(-SPEED_LIMIT_INCREASE_MULT);
    }

    private void ChangeSpeedLimit(float deltaSpeed)
    {
      // A step that would pass the default ceiling is dropped whole, not clamped: default 25 and
      // limit 24.9 reject +0.2777778 (25.18). This works in any mode or status. Lowering stops at
      // MIN_VALID_SPEED, so 5.7 minus the step gives 5.555556.
      if (speedLimiterActiveByDefault && speedLimitByDefault < SpeedLimit + deltaSpeed)
      {
        return;
      }

      SpeedLimit += deltaSpeed;

      SpeedLimit = Mathf.Max(MIN_VALID_SPEED, SpeedLimit);
    }

    public void IncreaseCruiseSpeed()
    {
      ChangeCruiseSpeed(CRUISE_SPEED_INCREASE);
    }

    public void ContinuousIncreaseCruiseSpeed()
    {
      // Scaled by frame time, so calling it each frame changes the speed by the constant per
      // second; at 60 fps each call adds about 0.023.
      ChangeCruiseSpeed(CRUISE_SPEED_INCREASE_CONTINUOUS * Time.deltaTime);
    }

    public void DecreaseCruiseSpeed()
    {
      ChangeCruiseSpeed(-CRUISE_SPEED_INCREASE);
    }

    public void ContinuousDecreaseCruiseSpeed()
    {
      ChangeCruiseSpeed(-CRUISE_SPEED_INCREASE_CONTINUOUS * Time.deltaTime);
    }

    private void ChangeCruiseSpeed(float deltaSpeed)
    {
      this.CruiseSpeed += deltaSpeed;

      // Lower bound only; cruise speed has no ceiling here.
      this.CruiseSpeed = Mathf.Max(MIN_VALID_SPEED, CruiseSpeed);
    }

    private void SetModeAndStatus(Mode newMode, Status newStatus)
    {
      // Changes are measured before assignment and the events fire after it, so handlers read the
      // new mode and status while the controller flags are still the old ones.
      bool modeChanged = CurrentMode != newMode;
      bool statusChanged = CurrentStatus != newStatus;

      CurrentMode = newMode;
      CurrentStatus = newStatus;

      if (modeChanged && OnModeChanged != null)
      {
        OnModeChanged();
      }

      if (statusChanged && OnStatusChanged != null)
      {
        OnStatusChanged();
      }

      preselectedTimeStamp = CurrentStatus == Status.Preselected ? Time.timeSinceLevelLoad : 0;

      // Not active: restore the controller's default limiter, switch cruise off and put back the
      // default limit.
      if (CurrentMode == Mode.None || CurrentStatus == Status.Deactive || CurrentStatus == Status.Preselected)
      {
        vehicleController.speedControl.speedLimiter = speedLimiterActiveByDefault;
        vehicleController.speedControl.cruiseControl = false;

        if (speedLimiterActiveByDefault)
        {
          SpeedLimit = speedLimitByDefault;
        }
      }
      else if (CurrentStatus == Status.Active && CurrentMode == Mode.SpeedLimiter)
      {
        vehicleController.speedControl.speedLimiter = true;
        vehicleController.speedControl.cruiseControl = false;
      }
      else if (CurrentStatus == Status.Active && CurrentMode == Mode.CruiseControl)
      {
        // Cruise keeps the default limiter underneath it, with its default limit.
        vehicleController.speedControl.speedLimiter = speedLimiterActiveByDefault;
        vehicleController.speedControl.cruiseControl = true;

        if (speedLimiterActiveByDefault)
        {
          SpeedLimit = speedLimitByDefault;
        }
      }
    }

    public void SetOtherSystemsInput(float throttlePedal, float brakePedal, float clutchPedal, bool retarderLever)
    {
      CheckMovingFasterThanSpeedLimit(throttlePedal);
      CheckDeactiveCruiseControlByInput(brakePedal, clutchPedal, retarderLever);
    }

    private void CheckMovingFasterThanSpeedLimit(float throttlePedal)
    {
      // Uses the controller's raw speed: a limit of 20 and a speed of 19.5 give 0.5, within the
      // margin, so a throttle of 0.95 flags the attempt.
      var deltaSpeed = SpeedLimit - vehicleController.speed;
      IsTriyingMoveFasterThanSpeedLimit =
        IsActive &&
        CurrentMode == Mode.SpeedLimiter &&
        throttlePedal >= SPEED_LIMIT_WARNING_THROTTLE &&
        deltaSpeed <= SPEED_LIMIT_WARNING_DIFF;

      // The analysis is updated on every call so it sees the flag each time; the event is raised
      // only when it reports HighPulse.
      movingFasterThanSpeedLimitAnalysis.Update();

      if (movingFasterThanSpeedLimitAnalysis.HighPulse)
      {
        if (OnTryingMoveFasterThanSpeedLimit != null)
        {
          OnTryingMoveFasterThanSpeedLimit();
        }
      }
    }

    private void CheckDeactiveCruiseControlByInput(float brakePedal, float clutchPedal, bool retarderLever)
    {
      if (CurrentStatus == Status.Active && CurrentMode == Mode.CruiseControl)
      {
        // Any brake or clutch above 0.1, or an engaged retarder, cancels active cruise; the
        // limiter is not affected.
        bool shouldDeactive =
          (brakePedal > 0.1f || clutchPedal > 0.1f) ||
          retarderLever;

        if (shouldDeactive)
        {
          Deactive();
        }
      }
    }
  }
}
