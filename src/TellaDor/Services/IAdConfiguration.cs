namespace TellaDor.Services
{
	/// <summary>
	/// Configuration of an advertisement service (IAdvertisement.Configure).
	/// </summary>
	public interface IAdConfiguration
	{
	}
}
