using Zenject;

namespace TrainingManager.Signals
{
	/// <summary> Signal to switch the editor camera to its 3D (free) view </summary>
	public class Camera3DModeSignal : Signal<Camera3DModeSignal>
	{
	}
}
