using System.IO;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Plays back the data of one recorder on a replay GameObject.
    /// </summary>
    public interface IReplayPlayer
    {
        void InitPlayer();

        void LoadData(BinaryReader reader, int lastIndex);

        void FinishInitialization();

        void Play(int index);

        void Pause();

        void Unpause();
    }
}
