using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	///     Testigos de luces de un TP
	/// </summary>
	public class HDES_TP_Lights : AbstractHComponentDescriptor
	{
		public Image PositionLights;
		public Image BeamLights;
		public Image FullBeamLights;
		public Image LeftBlinker;
		public Image RightBlinker;
		public Image FrontFogLights;
		public Image RearFogLights;
		public Image Warning;
	}
}
