using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	///     Testigos de luces de una moto (BP): largas e intermitentes
	/// </summary>
	public class HDES_BP_Lights : AbstractHComponentDescriptor
	{
		public Image FullBeamLights;
		public Image LeftBlinker;
		public Image RightBlinker;
	}
}
