using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	///     Limitador y control de crucero (tempomat) de un TP
	/// </summary>
	public class HDES_TP_OnboardTechnology : AbstractHComponentDescriptor
	{
		public Image LimiterImage;
		public UnitsDisplay LimiterSpeed;
		public Image CruiseControlImage;
		public UnitsDisplay CruiseControlSpeed;
		public Image TempomatArtImage;
	}
}
