/*
 * Declares a parameterless Zenject signal type named for pausing replay.
 */
using Zenject;

public class PauseReplaySignal : Signal<PauseReplaySignal>
{
}
