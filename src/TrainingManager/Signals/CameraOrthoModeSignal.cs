using Zenject;

namespace TrainingManager.Signals
{
	/// <summary> Signal to switch the editor camera to its orthographic view </summary>
	public class CameraOrthoModeSignal : Signal<CameraOrthoModeSignal>
	{
	}
}
