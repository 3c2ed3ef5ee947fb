/*
 * Scene service contract to start and stop recording, read the current index and save a replay
 * file.
 */
namespace TellaDor.Services {
	public interface IRecordService : ISceneService{
		int CurrentIndex { get; }
		void StartRecord();
		void StopRecord(); 
		void SaveReplayFile(string path);
	}
}
