/// <summary>
/// The cabin controls with a fixed meaning whatever the vehicle: the Rewired action ids of the automatic gear
/// selector (reverse, neutral, drive) and of the reduced gear (turtle mode) that the machinery holds down.
/// </summary>
public enum FixedButtons
{
    Reverse = RewiredActions.Gearbox_Reverse,
    Neutral = RewiredActions.Gearbox_Neutral,
    Drive = RewiredActions.Gearbox_Drive,
    ReductedGear = RewiredActions.Machinery_TurtleMode
}
