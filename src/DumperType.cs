/// <summary>
/// Material that a dumper carries, which decides the cargo spawned for it at its call zone.
/// </summary>
public enum DumperType
{
    Rock,
    Sand
}
