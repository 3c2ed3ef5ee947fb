/// <summary>
/// Kind of place where a machine unloads its material: the sand and rock piles on the ground, the crusher, and the
/// dump bodies of the sand and rock dumpers.
/// </summary>
public enum UnloadZone
{
    Sand,
    Rocks,
    Crusher,
    SandDumper,
    RockDumper
}
