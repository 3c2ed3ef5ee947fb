/*
 * Vehicle event codes with fixed values, for example SPAWN at 100 and LOAD_CHANGE at 7.
 */
namespace TellaDor.EventLog
{
	public enum VehicleEventID
	{
		LOAD_CHANGE                     = 7,
		SPAWN                           = 100,
        FUEL_LACK                       = 112,
        BUS_STOP_REQUEST                = 107,
        VEHICLE_RESTORED                = 26,
        WIND_DIRECTION                  = 253
	}
}
