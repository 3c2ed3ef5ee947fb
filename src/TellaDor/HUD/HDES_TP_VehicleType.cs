/*
 * Holds references for the vehicle silhouettes, one VehicleGroup per vehicle kind, plus the bus
 * front and back door images. It has no logic of its own.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	///     Silueta del vehículo (camión, autobuses, quitanieves) y puertas del autobús
	/// </summary>
	public class HDES_TP_VehicleType : AbstractHComponentDescriptor
	{
		public VehicleGroup TruckSprite;
		public VehicleGroup SnowplowPlow;
		public VehicleGroup SnowplowPusher;
		public VehicleGroup MiniBus;
		public VehicleGroup MiniBusVan;
		public VehicleGroup RigidUrbanBus;
		public VehicleGroup ArticulatedUrbanBus;
		public VehicleGroup BiarticulatedUrbanBus;
		public VehicleGroup RigidInterurbanBus;
		public VehicleGroup RigidInterurbanBusWithTrailer;
		/// <summary>
		/// The two door images are separate from every VehicleGroup above.
		/// </summary>
		public Image BusFrontDoor;
		public Image BusBackDoor;
	}
}
