using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	///     Presión, temperatura, nivel de aceite y batería de un TP
	/// </summary>
	public class HDES_TP_PressionHeatBatteryOthers : AbstractHComponentDescriptor
	{
		public Needle HeatNeedle;
		public Needle BarNeedle;
		public Image OilOkLogo;
		public Image[] OilOKLevel;
		public Image BatteryOkLogo;
		public Image[] BatteryOkLevel;
	}
}
