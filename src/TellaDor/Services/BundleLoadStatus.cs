/*
 * Progress stages reported while loading a bundle: started, interval, finished.
 */
namespace TellaDor.Services
{
    public enum BundleLoadStatus
    {
        STARTED = 0,
        INTERVAL = 1,
        FINISHED = 2
    }
}
