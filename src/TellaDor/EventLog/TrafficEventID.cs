/*
 * Traffic event codes with fixed values. Declaration order does not follow numeric order, so only
 * the assigned numbers identify each member.
 */
namespace TellaDor.EventLog
{
	public enum TrafficEventID
	{
        OBSTACLE_CREATED                = 20,
        CROSSING_ENTITY_CREATED         = 21,
        TRAFFIC_CLEARED                 = 24,
        TORNADO                         = 114,
        VEHICLE_SPAWNED                 = 113,
        INTENSITY_CHANGED               = 8,
        CROSSING_ENTITY_CLEARED         = 116,
        TRAIN_SPAWNED                   = 245,
        OVERTAKING_VEHICLE              = 258,
        TRAFFIC_JAM                     = 260
    }
}
