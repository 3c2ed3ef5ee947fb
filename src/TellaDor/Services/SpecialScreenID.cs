namespace TellaDor.Services
{
    /// <summary>
    /// Identifies the special screens of ISpecialScreenService (screens outside the HUD, such as the results
    /// screen). The sources name none of its values.
    /// </summary>
    public enum SpecialScreenID
    {
    }
}
