/// <summary>
/// Material of a mining cargo: what a container holds and a dumper carries.
/// </summary>
public enum CargoType
{
    SAND,
    ROCK
}
