/*
 * Scene service contract that toggles the minimap, configures it from a component descriptor, and
 * exposes the minimap and its vehicle-relocation object.
 */
using minimap;
using TellaDor.Services;
using TellaDor.HUD;

namespace TellaDor.Services {
    public interface IMiniMapService: ISceneService {
    	void EnableMiniMap(bool enabled);
        void SetMinimapConfig(IHComponentDescriptor descriptor);
        LogicMinimap MiniMap { get; }
        MinimapUserVehicleRelocation MinimapUserVehicleRelocation { get; }
    }

}
