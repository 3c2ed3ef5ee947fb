using Zenject;

namespace TrainingManager.Signals
{
	/// <summary> Signal of the zoom slider of the editor camera, with the zoom chosen </summary>
	public class CameraSliderZoom : Signal<CameraSliderZoom, float>
	{
	}
}
