/*
 * Camera categories numbered zero to five, from external to cinematic.
 */
namespace TellaDor.Services
{
	public enum CAMERA_TYPES {
		EXTERNAL_CAMERA = 0, 
		SCENERY_CAMERA	= 1, 
		TRAFFIC_CAMERA	= 2, 
		DRIVING_CAMERA	= 3, 
		FREE_CAMERA		= 4,
		CINEMATIC_CAMERA = 5
	}
}
