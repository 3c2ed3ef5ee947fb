/// <summary>
/// Defines a fixed set of rumble effects, each carrying the integer code passed to the platform's
/// rumble call; the private constructor allows no other instances.
/// </summary>
public class RumbleType
{
    private readonly int DOFValue;
    public int Value => DOFValue;

    private RumbleType(int dofValue)
    {
        DOFValue = dofValue;
    }

    public static RumbleType StallEffect = new RumbleType(0);
    public static RumbleType IgnitionEffect = new RumbleType(1);
    public static RumbleType SmoothTerrain = new RumbleType(2);
    public static RumbleType RoughTerrain = new RumbleType(3);
}
