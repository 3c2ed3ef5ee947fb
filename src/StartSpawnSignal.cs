/*
 * Declares a parameterless Zenject signal type named for starting spawning.
 */
using Zenject;

public class StartSpawnSignal : Signal<StartSpawnSignal>
{

}
