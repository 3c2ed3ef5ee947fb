/*
 * Declares a parameterless Zenject signal type derived from Signal<StartSpawnSignal>.
 */
using Zenject;

public class EndSpawnSignal : Signal<StartSpawnSignal>
{

}
