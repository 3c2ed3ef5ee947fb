// Stand-in for Vehicle Physics Pro's vehicle components (VehiclePhysics): VPAntiRollBar, VPDynamicSuspension,
// VPLiquidCargo, VPSolidCargo, VPTelemetry, VPPerformanceDisplay with PerformanceChart, VPStandardInput, VPAudio and
// VPCameraController. Holders of what the code sets; no solver, renderer or audio. The performance display sets up
// its custom chart and has it record at each fixed step of the vehicle.
using EdyCommonTools;
using UnityEngine;

namespace VehiclePhysics
{
    public class VPAntiRollBar : VehicleBehaviour
    {
    }

    public class VPDynamicSuspension : VehicleBehaviour
    {
        public bool ignoreEngineState;
        public bool disableSuspensionUpdates;

        // VPP adapts the suspension to the current load now; there is no load without a solver, so nothing changes.
        public void AdjustNow()
        {
        }
    }

    public class VPLiquidCargo : VehicleBehaviour
    {
        public Vector3 localPosition;
    }

    public class VPSolidCargo : VehicleBehaviour
    {
        public Vector3 localPosition;
    }

    public class VPTelemetry : VehicleBehaviour
    {
        public bool showTelemetry;
        public bool enableHotKey = true;
    }

    public class VPPerformanceDisplay : VehicleBehaviour
    {
        public PerformanceChart customChart;

        private readonly DataLogger dataLogger = new DataLogger();
        private PerformanceChart chartSetUp;

        public override void FixedUpdateVehicle()
        {
            if (customChart == null)
            {
                return;
            }
            if (customChart != chartSetUp)
            {
                chartSetUp = customChart;
                customChart.vehicle = vehicle;
                customChart.dataLogger = dataLogger;
                customChart.SetupChannels();
            }
            customChart.RecordData();
        }
    }

    // A chart of the performance display: sets up its channels on the display's data logger, then records into them.
    public abstract class PerformanceChart
    {
        public class Reference
        {
            public float maxSpeed = 50.0f;
        }

        public VehicleBase vehicle;
        public DataLogger dataLogger;
        public Reference reference = new Reference();

        public abstract string Title();

        public abstract void SetupChannels();

        public abstract void RecordData();
    }

    public class VPStandardInput : VehicleBehaviour
    {
    }

    public class VPAudio : VehicleBehaviour
    {
    }

    public class VPCameraController : MonoBehaviour
    {
    }
}
