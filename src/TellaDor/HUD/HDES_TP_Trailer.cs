using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	///     Remolque de un TP: quinta rueda, freno del remolque y caja abierta
	/// </summary>
	public class HDES_TP_Trailer : AbstractHComponentDescriptor
	{
		public Image LockSubject;
		public Image LockedSubject;
		public Image UnlockedSubject;
		public Image TrailerBrake;
		public Image OpenningBox;
	}
}
