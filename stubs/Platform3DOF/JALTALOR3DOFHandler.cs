// Stand-in for JALTALOR3DOFHandler (the maker's 3DOF motion platform library, under the name the output
// installer uses for the same handler as SMK3DOFHandler): Exists answers what the host set in
// Platform3DOFDevice.Connected.
public static class JALTALOR3DOFHandler
{
    public static bool Exists(int platform)
    {
        return Platform3DOFDevice.Connected;
    }
}
