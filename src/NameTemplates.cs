/// <summary>
/// Names of the objects the Training Manager creates in the scene.
/// </summary>
public static class NameTemplates
{
    public const string tm_string_halo = "halo";
}
