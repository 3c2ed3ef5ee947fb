/*
 * Declares a Zenject signal type that carries one bool value.
 */
using Zenject;

public class VehicleEnterInZone : Signal<VehicleEnterInZone, bool>
{

}
