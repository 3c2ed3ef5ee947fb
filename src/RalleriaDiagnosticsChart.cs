/*
 * A custom performance chart that logs three values on each record: rotation rate about the
 * vertical axis, a vehicle data reading, and the steer angle of the first wheel. SetupChannels
 * must run first, because it creates the channels with their colours, scales and formats, and
 * RecordData then writes one sample to each.
 */
using UnityEngine;
using VehiclePhysics;
using EdyCommonTools;

public class RalleriaDiagnosticsChart : PerformanceChart
{
    private DataLogger.Channel angularSpeed;
    private DataLogger.Channel speed;
    private DataLogger.Channel wheel;

    public override string Title() { return "Ralleria Diagnosis"; }

    public override void SetupChannels()
    {
        angularSpeed = dataLogger.NewChannel("Angular Speed", EdyCommonTools.GColor.yellow, 8);
        angularSpeed.scale = 3;
        angularSpeed.valueFormat = "0.0 rad/s";

        speed = dataLogger.NewChannel("Speed", EdyCommonTools.GColor.cyan, 4);
        // Scales so that maxSpeed spans 5 chart units; for example, a maxSpeed of 50 gives a scale
        // of 0.1.
        speed.scale = 1 / reference.maxSpeed * 5;
        speed.valueFormat = "0.0 m/s";

        wheel = dataLogger.NewChannel("Wheel", EdyCommonTools.GColor.red, 0);
        wheel.valueFormat = "0.0 º";
        wheel.scale = 0.02f;
    }

   

    public override void RecordData()
    {      
        float angularVelocity = vehicle.cachedRigidbody.angularVelocity.y;
        angularSpeed.Write(angularVelocity);


        // The first value of the vehicle data channel is divided by 1000 before logging; for
        // example, 12500 becomes 12.5.
        float speedValue = (float)vehicle.data.Get(Channel.Vehicle)[0] / 1000.0f;
        speed.Write(speedValue);

        VehicleBase.WheelState wheelsState = vehicle.wheelState[0];
        wheel.Write(wheelsState.steerAngle);
    }
}
