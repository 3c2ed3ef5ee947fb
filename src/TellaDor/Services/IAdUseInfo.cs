namespace TellaDor.Services
{
	/// <summary>
	/// A use of an advertisement, saved by the advertisement service (IAdvertisement.SaveAdUse).
	/// </summary>
	public interface IAdUseInfo
	{
	}
}
