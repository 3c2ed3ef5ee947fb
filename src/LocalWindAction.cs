/// <summary>
/// Instructor (PI) wind direction actions read by LocalWindInput: the Rewired action ids of the side winds.
/// </summary>
public enum LocalWindAction
{
    frontWind = RewiredActions.Vehicle_SetFrontWind,
    backWind = RewiredActions.Vehicle_SetBackWind,
    leftWind = RewiredActions.Vehicle_SetLeftSideWind,
    rightWind = RewiredActions.Vehicle_SetRightSideWind
}
