/*
 * Scene service contract whose only addition is exposing a Zenject DiContainer.
 */
using TellaDor.Services;
using Zenject;

namespace TellaDor.Services {
    public interface ISceneGUIService: ISceneService {
        DiContainer Container { get; }
    }
}
