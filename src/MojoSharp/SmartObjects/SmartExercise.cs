using TellaDor.Services;

namespace MojoSharp.SmartObjects
{
	/// <summary> Smart object of the exercise itself, that the runtime scripts of the exercise address </summary>
	public class SmartExercise : SmartObject
	{
		private ITrainingManagerSceneService SceneService
		{
			get { return GetComponent<TellaDor.Services.TrainingManager.TrainingManagerSceneService>(); }
		}

		public void EndExercise()
		{
			SceneService.EndExercise();
		}

		public void SetReportVariable(string key, string value)
		{
			SceneService.SetReportVariable(key, value);
		}

		public string GetReportVariable(string key)
		{
			return SceneService.GetReportVariable(key);
		}

		public void PlayAudio(string id)
		{
			SceneService.PlayAudioClip(id);
		}

		public void StopAudio()
		{
			SceneService.StopAudioClip();
		}
	}
}
