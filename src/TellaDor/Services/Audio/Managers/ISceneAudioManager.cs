/*
 * Declares the Init and Finish lifecycle hooks of a scene audio manager.
 */
namespace TellaDor.Services.Audio.Managers
{
    public interface ISceneAudioManager
    {
        void Init();
        void Finish();
    }
}
