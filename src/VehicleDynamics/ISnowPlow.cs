namespace VehicleDynamics
{
  /// <summary>
  /// The snowplow of a vehicle: the lift of its two blades (moved once their control is enabled) and its salt spreader.
  /// </summary>
  public interface ISnowPlow
  {
    SnowPlowType Type { get; }
    IBlade LeftBlade { get; }
    IBlade RightBlade { get; }

    float LiftPercentage { get; }
    float LiftSpeed { get; }
    float Lift { get; }
    float LiftFromMinimum { get; }
    float Range { get; }
    float Force { get; }

    bool IsInFloatingMode { get; }
    bool BladeControlEnabled { get; }

    ISaltSpreader SaltSpreader { get; }

    void SetLiftInput(float lift);
    void SetTurnInput(float left, float right);
    void SetSnowHeight(float snowHeight);
    void SetHydraulicFailure(bool isFailure);
    void SetFloatingMode(bool isInFloatingMode);
    void EnableBladeControl(bool bladeControlEnabled);
  }
}
