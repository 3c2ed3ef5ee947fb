using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	///     Retarder de un TP: logo, cinco niveles y par de retención
	/// </summary>
	public class HDES_TP_Retarder : AbstractHComponentDescriptor
	{
		public Image RetarderLogo;
		public Image[] RetarderLevels;
		public Image RetarderTorque;
	}
}
