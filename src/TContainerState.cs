/// <summary>
/// What a material container (a bucket, a dump body, a blade) is doing with the material: holding it (and taking
/// more in), throwing it out, or pushing it.
/// </summary>
public enum TContainerState
{
    HOLD,
    THROW,
    PUSH
}
