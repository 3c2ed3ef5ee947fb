/*
 * Read/write access to per-node route settings: ids, lights, a backwards flag, speed limits,
 * acceleration, braking, and passive and render-path flags. GetSettings returns these settings as
 * a FreeRouteNode.Settings.
 */
namespace RouteCreator
{
    public interface INodeSettingsAccesible
    {
        int Id { get; set; }
        int BelongingRouteId { get; set; }
        bool Lights { get; set; }
        bool Backwards { get; set; }
        bool ForceVehicleSpeed { get; set; }
        float MaxSpeed { get; set; }
        float AccelerationInms2 { get; set; }
        float BrakeIntensity { get; set; }
        bool IsPasiveNode { get; set; }
        bool IsPartOfLineRenderPath { get; set; }

        FreeRouteNode.Settings GetSettings { get; }
    }
    
}
