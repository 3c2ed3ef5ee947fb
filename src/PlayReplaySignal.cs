/*
 * Declares a parameterless Zenject signal type named for playing replay.
 */
using Zenject;

public class PlayReplaySignal : Signal<PlayReplaySignal>
{
}
