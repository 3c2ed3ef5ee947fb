/// <summary>
/// The dump body of a remote vehicle (another machine of the network session) seen as an unload zone: the material that
/// the user's container unloads over it counts as unloaded on a dumper of its kind.
/// </summary>
public class RemoteUnloadZone
{
    public event UnloadZoneContainer.CargoVariationInZone OnCargoVariationInZone = delegate {};

    float ToTons(float value)
    {
        return value / 1000F;
    }

    public void AddRemoteCargo(float addCargo, CargoType tCargo)
    {
        OnCargoVariationInZone(ToTons(addCargo), tCargo == CargoType.SAND ? UnloadZone.SandDumper : UnloadZone.RockDumper);
    }
}
