/// <summary>
/// The driving inputs that the data-bus writers read from the input service: the Rewired action ids of the
/// steering wheel, the pedals and the horn.
/// </summary>
public static class InputIDs
{
    public const int SteeringWheel = RewiredActions.Vehicle_Wheel;
    public const int GasPedal = RewiredActions.Vehicle_Throttle;
    public const int BrakePedal = RewiredActions.Vehicle_Brake;
    public const int Horn = RewiredActions.Vehicle_Horn;
}
