/*
 * Scene service lifecycle: initialize with an exercise configuration, finalize, and handle
 * exercise end.
 */
using Zenject;

namespace TellaDor.Services
{
    public interface ISceneService: IService
    {
		void InitializeInScene(IExerciseConfiguration exerciseConfiguration);

    	void FinalizeInScene ();

        void OnExerciseEndInScene();
	}
}
