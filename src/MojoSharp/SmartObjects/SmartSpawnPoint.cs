namespace MojoSharp.SmartObjects
{
	/// <summary> Smart object of a spawn point of the exercise, that its scripts address </summary>
	public class SmartSpawnPoint : SmartObject
	{
	}
}
