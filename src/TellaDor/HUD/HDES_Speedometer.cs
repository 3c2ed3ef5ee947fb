namespace TellaDor.HUD
{
	/// <summary>
	///     Velocímetro de aguja de un TP
	/// </summary>
	public class HDES_Speedometer : HDES_Dashboard
	{
	}
}
