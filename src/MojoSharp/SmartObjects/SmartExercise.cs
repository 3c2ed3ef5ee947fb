namespace MojoSharp.SmartObjects
{
	/// <summary> Smart object of the exercise itself, that the runtime scripts of the exercise address </summary>
	public class SmartExercise : SmartObject
	{
	}
}
