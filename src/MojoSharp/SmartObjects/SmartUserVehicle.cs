namespace MojoSharp.SmartObjects
{
	/// <summary> Smart object of the user vehicle, that the user vehicle scripts of the exercise address </summary>
	public class SmartUserVehicle : SmartObject
	{
	}
}
