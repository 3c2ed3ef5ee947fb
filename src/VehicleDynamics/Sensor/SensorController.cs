using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// The sensors of a VPP vehicle, on its root. Each physics step it measures the local velocity and acceleration,
    /// the attitude, the self-aligning torque of the steering wheels and the movement of the suspensions; each frame it
    /// samples the vibration sensors, adds up the distance and the driving time, warms or cools the engine and its oil,
    /// and tells whether the engine is idling (running with the vehicle stopped and no throttle) or coasting in gear
    /// (inertia: running in gear, moving, with no throttle).
    /// </summary>
    public class SensorController : MonoBehaviour, ISensorController, IVehicleReliant
    {
        /// <summary>
        /// Standard gravity in m/s², used only to express accelerations in g. The gravity
        /// subtracted from the measured acceleration comes from Physics.gravity.
        /// </summary>
        private const float Gravity = 9.81f;
        /// <summary>
        /// Under 1 km/h the vehicle counts as stopped. It then adds no distance and no mean speed,
        /// and its engine can be idling but not coasting.
        /// </summary>
        private const float StoppedSpeedInKmPerHour = 1f;
        /// <summary>
        /// A throttle reading under this value, as ODBII2Float gives it, counts as released.
        /// </summary>
        private const float NoThrottle = 0.05f;

        public Vibration vibration;

        [Header("Normalization")]
        [SerializeField] private float defaultMaxSpeedInKmPerHour = 120f;
        [Tooltip("Accelerations (in g) that give a normalized acceleration of 1")]
        [SerializeField] private Vector3 maxAccelerationInG = new Vector3(1f, 1f, 1f);
        [Tooltip("Pitch, yaw and roll (in degrees) that give a normalized rotation of 1")]
        [SerializeField] private Vector3 maxRotationInDegrees = new Vector3(30f, 180f, 30f);
        [Tooltip("Smoothing of the accelerations sent to the motion platform (0 none, close to 1 much)")]
        [SerializeField, Range(0f, 0.99f)] private float platformAccelerationSmoothing = 0.8f;
        [SerializeField] private float maxSelfAlignmentTorque = 2000f;
        [Tooltip("Pneumatic trail (m) of the steering wheels")]
        [SerializeField] private float pneumaticTrail = 0.04f;

        [Header("Suspension")]
        [Tooltip("Mean speed of the suspensions (m/s) under which they are stable")]
        [SerializeField] private float stableSuspensionSpeed = 0.05f;

        [Header("Odometer and temperatures")]
        [SerializeField] private float initialOdometerInKilometers;
        [SerializeField] private float ambientTemperature = 20f;
        [SerializeField] private float workingEngineTemperature = 90f;
        [SerializeField] private float workingOilTemperature = 100f;
        [Tooltip("Fraction of the difference to its target that a temperature covers each second")]
        [SerializeField] private float temperatureRate = 0.005f;
        [Tooltip("Brake pressure (bar) at the full brake")]
        [SerializeField] private float maxBrakePressure = 10f;

        private VehicleBase vehicleBase;
        private Rigidbody body;
        private float maxSpeedInKmPerHour;
        private readonly TinyMean meanSpeed = new TinyMean();
        private Vector3 lastLocalVelocity;
        /// <summary>
        /// Stays empty until SetVehicle sizes it to the wheel count. UpdateSuspensionStability
        /// resizes it whenever that count changes.
        /// </summary>
        private float[] lastSuspensionCompressions = new float[0];

        public float SpeedInKmPerHour { get; private set; }
        public float SpeedNormalized { get; private set; }
        public float MeanSpeedInKmPerHour => meanSpeed.Mean;
        public float RpmNormalized => vibration.engineVibration.rpmNormalized;

        public float DistanceTraveledInKilometers { get; private set; }
        public float DistanceRecorder => initialOdometerInKilometers + DistanceTraveledInKilometers;
        public float TimeInSeconds { get; private set; }
        public float TimeInMinutes => TimeInSeconds / 60f;
        /// <summary>
        /// Hours do not wrap at 24: 90000 s gives "25:00".
        /// </summary>
        public string TimeInHhMm => string.Format("{0:00}:{1:00}", (int)(TimeInSeconds / 3600f), (int)(TimeInSeconds / 60f) % 60);

        public Vector3 LocalVelocityRawInMeterPerSeconds { get; private set; }
        public Vector3 LocalAcceleration { get; private set; }
        public Vector3 LocalAccelerationNormalized { get; private set; }
        public Vector3 LocalAccelerationForPlatform { get; private set; }
        public Vector3 RotationRaw { get; private set; }
        public Vector3 RotationNormalized { get; private set; }
        public float SlopePercentage { get; private set; }

        public float EngineVibrationRaw => vibration.engineVibration.vibrationRaw;
        public float EngineVibrationNormalized => vibration.engineVibration.vibrationNormalized;
        public float EngineStartingVibrationNormalized => vibration.engineVibration.startVibrationNormalized;
        public float EngineStallingVibrationNormalized => vibration.engineVibration.stallVibrationNormalized;
        public float EngineStoppingVibrationNormalized => vibration.engineVibration.stopVibrationNormalized;
        public float GroundVibrationNormalized => vibration.groundVibration.vibrationNormalized;
        public float AbsVibrationNormalized => vibration.absVibration.vibrationNormalized;

        public float SelfAligmentTorqueRaw { get; private set; }
        public float SelfAlignmentTorqueNormalized { get; private set; }

        public float SuspensionStability { get; private set; }
        /// <summary>
        /// Lower means steadier. With the default of 0.05 m/s, a mean suspension speed of 0.04 m/s
        /// is stable.
        /// </summary>
        public bool IsSuspensionStable => SuspensionStability < stableSuspensionSpeed;

        public float EngineTemperature { get; private set; }
        public float OilTemperature { get; private set; }
        public float BrakePressure { get; private set; }
        public bool EngineIdling { get; private set; }
        public bool EngineInertia { get; private set; }

        /// <summary>
        /// Until this runs, vehicleBase is null and both update loops return early. The previous
        /// velocity is reset, so the first acceleration is measured from rest, and both
        /// temperatures start at ambient.
        /// </summary>
        public void SetVehicle(Vehicle v)
        {
            vehicleBase = v.VehicleBase;
            body = vehicleBase.cachedRigidbody;
            maxSpeedInKmPerHour = Utils.MaxSpeedInKmPerHour(vehicleBase, defaultMaxSpeedInKmPerHour);
            vibration.SetVehiclePhysics(vehicleBase);
            lastSuspensionCompressions = new float[vehicleBase.wheelCount];
            lastLocalVelocity = Vector3.zero;
            EngineTemperature = ambientTemperature;
            OilTemperature = ambientTemperature;
        }

        private void FixedUpdate()
        {
            if (vehicleBase == null)
            {
                return;
            }

            // These run each physics step because they divide by Time.fixedDeltaTime and rely on
            // the previous step's values.
            UpdateAccelerations();
            UpdateRotation();
            UpdateSelfAlignmentTorque();
            UpdateSuspensionStability();
        }

        private void Update()
        {
            if (vehicleBase == null)
            {
                return;
            }

            vibration.Sample();

            float speed = Utils.SpeedInMeterPerSecond(vehicleBase);
            // Abs makes reversing count as speed too, so distance and mean speed grow in either
            // direction.
            SpeedInKmPerHour = Mathf.Abs(speed) * Utils.MeterPerSecond2KilometerPerHour;
            SpeedNormalized = Mathf.Clamp01(SpeedInKmPerHour / maxSpeedInKmPerHour);

            bool isEngineWorking = Utils.IsEngineWorking(vehicleBase);
            bool isStopped = SpeedInKmPerHour < StoppedSpeedInKmPerHour;
            if (!isStopped)
            {
                meanSpeed.Add(SpeedInKmPerHour);
                // Meters to kilometers: 20 m/s over a 0.02 s frame adds 0.0004 km.
                DistanceTraveledInKilometers += Mathf.Abs(speed) * Time.deltaTime / 1000f;
            }
            if (isEngineWorking)
            {
                // Driving time counts whenever the engine runs, whether the vehicle moves or not.
                TimeInSeconds += Time.deltaTime;
            }

            UpdateTemperatures(isEngineWorking);

            BrakePressure = Utils.GetBraking(vehicleBase) * maxBrakePressure;

            bool noThrottle = Utils.ODBII2Float(vehicleBase.data.Get(Channel.Input, InputData.Throttle), 10000f) < NoThrottle;
            EngineIdling = isEngineWorking && isStopped && noThrottle;
            // Coasting needs a gear other than 0. Rolling in gear 0 without throttle therefore
            // counts as neither idling nor coasting.
            EngineInertia = isEngineWorking && !isStopped && noThrottle && Utils.GetGearboxGear(vehicleBase) != 0;
        }

        /// <summary>
        /// The acceleration that the driver feels (the change of velocity minus the gravity), in the vehicle's axes.
        /// </summary>
        private void UpdateAccelerations()
        {
            Vector3 localVelocity = transform.InverseTransformDirection(body.velocity);
            LocalVelocityRawInMeterPerSeconds = localVelocity;

            Vector3 localGravity = transform.InverseTransformDirection(Physics.gravity);
            // Subtracting gravity gives what an accelerometer reads. With gravity (0, -9.81, 0), a
            // vehicle at rest on level ground reads y = +9.81, so its normalized y is 1 at the
            // default maximum of 1 g.
            LocalAcceleration = (localVelocity - lastLocalVelocity) / Time.fixedDeltaTime - localGravity;
            lastLocalVelocity = localVelocity;

            Vector3 inG = LocalAcceleration / Gravity;
            Vector3 clamped = new Vector3(
                Mathf.Clamp(inG.x / maxAccelerationInG.x, -1f, 1f),
                Mathf.Clamp(inG.y / maxAccelerationInG.y, -1f, 1f),
                Mathf.Clamp(inG.z / maxAccelerationInG.z, -1f, 1f));
            LocalAccelerationNormalized = clamped;
            // Each physics step keeps this fraction of the previous platform value. At 0.8 the
            // value moves 20 % of the way to the new reading. The range stops at 0.99 so the value
            // never freezes.
            LocalAccelerationForPlatform = Vector3.Lerp(clamped, LocalAccelerationForPlatform, platformAccelerationSmoothing);
        }

        /// <summary>
        /// Pitch, yaw and roll in degrees from -180 to 180, and the slope the vehicle is on.
        /// </summary>
        private void UpdateRotation()
        {
            Vector3 euler = transform.eulerAngles;
            // eulerAngles run from 0 to 360, so a reading of 350 becomes -10.
            RotationRaw = new Vector3(SignedAngle(euler.x), SignedAngle(euler.y), SignedAngle(euler.z));
            RotationNormalized = new Vector3(
                Mathf.Clamp(RotationRaw.x / maxRotationInDegrees.x, -1f, 1f),
                Mathf.Clamp(RotationRaw.y / maxRotationInDegrees.y, -1f, 1f),
                Mathf.Clamp(RotationRaw.z / maxRotationInDegrees.z, -1f, 1f));
            // Unity's x rotation is positive nose-down, and the minus sign makes climbing
            // positive. A pitch of -5.71° gives 0.1. Near ±90° the tangent grows without bound.
            SlopePercentage = -Mathf.Tan(RotationRaw.x * Mathf.Deg2Rad);
        }

        private static float SignedAngle(float angle)
        {
            // In C#, % keeps the sign of the dividend, so negative angles are folded back: -350
            // becomes 10.
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }

        /// <summary>
        /// The torque that the lateral forces of the grounded steering wheels make about their steering axes.
        /// </summary>
        private void UpdateSelfAlignmentTorque()
        {
            float torque = 0f;
            for (int i = 0; i < vehicleBase.wheelCount; i++)
            {
                var wheel = vehicleBase.wheelState[i];
                if (wheel.steerable && wheel.grounded)
                {
                    // Lateral force times trail: 5000 with the default trail of 0.04 gives 200,
                    // which normalizes to 0.1 of the default maximum of 2000. Wheels that do not
                    // steer or are airborne add nothing, so with none grounded the torque is 0.
                    torque += wheel.localSurfaceForce.x * pneumaticTrail;
                }
            }
            SelfAligmentTorqueRaw = torque;
            SelfAlignmentTorqueNormalized = Mathf.Clamp(torque / maxSelfAlignmentTorque, -1f, 1f);
        }

        /// <summary>
        /// The mean speed at which the suspensions are moving.
        /// </summary>
        private void UpdateSuspensionStability()
        {
            int count = vehicleBase.wheelCount;
            // With no wheels the result is 0, so IsSuspensionStable is true.
            if (count == 0)
            {
                SuspensionStability = 0f;
                return;
            }
            // After a resize, the first step compares against zero compressions.
            if (lastSuspensionCompressions.Length != count)
            {
                lastSuspensionCompressions = new float[count];
            }

            float sum = 0f;
            for (int i = 0; i < count; i++)
            {
                float compression = vehicleBase.wheelState[i].suspensionCompression;
                // Each suspension's speed is its change in compression over one physics step.
                sum += Mathf.Abs(compression - lastSuspensionCompressions[i]) / Time.fixedDeltaTime;
                lastSuspensionCompressions[i] = compression;
            }
            SuspensionStability = sum / count;
        }

        private void UpdateTemperatures(bool isEngineWorking)
        {
            // The temperature approaches its target exponentially. At the default 0.005 per second
            // and 0.02 s frames, each frame covers 0.0001 of the gap, and Clamp01 keeps a long
            // frame from overshooting. While the engine runs the target is the working
            // temperature; otherwise it is ambient.
            float rate = Mathf.Clamp01(temperatureRate * Time.deltaTime);
            EngineTemperature = Mathf.Lerp(EngineTemperature, isEngineWorking ? workingEngineTemperature : ambientTemperature, rate);
            OilTemperature = Mathf.Lerp(OilTemperature, isEngineWorking ? workingOilTemperature : ambientTemperature, rate);
        }
    }
}
