using Zenject;

namespace TrainingManager.Signals
{
	/// <summary> Signal to let (true) or stop (false) the editor camera moving, fired while a panel takes the input </summary>
	public class CameraEnableMovement : Signal<CameraEnableMovement, bool>
	{
	}
}
