namespace TellaDor.HUD.DataObject
{
    /// <summary>
    /// Data that a screen is shown with (ScreenData and its subclasses).
    /// </summary>
    public interface IScreenData
    {
    }
}
