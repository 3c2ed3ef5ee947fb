using Zenject;

namespace TrainingManager.Signals
{
	/// <summary> Signal to switch the editor camera to its 2D (top) view </summary>
	public class Camera2DModeSignal : Signal<Camera2DModeSignal>
	{
	}
}
