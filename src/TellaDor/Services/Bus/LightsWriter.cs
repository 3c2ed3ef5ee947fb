/*
 * Writes the on/off status of eight vehicle lights to the bus on each Write, reading each one from
 * the lights controller. Unlike the component writers it takes the controller directly, so Create
 * always returns a writer and never null.
 */
using LightID = VehicleLightsController.LightID;

namespace TellaDor.Services.Bus
{
    public class LightsWriter : IBusWriter
    {
        IDataBusService bus;
        IVehicleLightsController lightsController;

        public static LightsWriter Create(IDataBusService bus, IVehicleLightsController lightsController)
        {
            return new LightsWriter(bus, lightsController);
        }

        public LightsWriter(IDataBusService bus, IVehicleLightsController lightsController)
        {
            this.bus = bus;
            this.lightsController = lightsController;
        }

        public void Write()
        {
            // The bus key names differ from the light ids: side lights feed PositionLights, dipped
            // beam feeds BeamLights and emergency feeds WarningLights.
            bus.Write(DataBusKey.PositionLights, lightsController.GetLightStatus(LightID.SideLight));
            bus.Write(DataBusKey.BeamLights, lightsController.GetLightStatus(LightID.DippedBeam));
            bus.Write(DataBusKey.FullBeamLights, lightsController.GetLightStatus(LightID.FullBeam));
            bus.Write(DataBusKey.FrontFogLights, lightsController.GetLightStatus(LightID.FrontFog));
            bus.Write(DataBusKey.RearFogLights, lightsController.GetLightStatus(LightID.RearFog));
            bus.Write(DataBusKey.WarningLights, lightsController.GetLightStatus(LightID.Emergency));
            bus.Write(DataBusKey.LeftBlinkerLights, lightsController.GetLightStatus(LightID.LeftBlinker));
            bus.Write(DataBusKey.RightBlinkerLights, lightsController.GetLightStatus(LightID.RightBlinker));
        }

        public void Dispose()
        {
            // Only the controller is dropped, so a Write after Dispose would dereference null.
            lightsController = null;
        }
    }
}
