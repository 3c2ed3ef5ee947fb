using TellaDor;

namespace TrainingManager
{
	/// <summary> A step of a running Training Manager exercise, that the Training Manager scene service runs with the scene: initialized with the exercise, updated every frame, finalized with the scene </summary>
	public abstract class BaseTrainingManagerStep
	{
		public abstract void InitializeInScene(IExerciseConfiguration exerciseConfiguration);

		public abstract void Update();

		public abstract void FinalizeInScene();
	}
}
