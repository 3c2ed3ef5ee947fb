/*
 * Simulates a diesel-electric drive for a six-wheeled vehicle built on VehiclePhysics blocks. A
 * diesel engine turns a hidden dummy wheel through a torque injector that acts as the alternator
 * load, while two electric motors drive the left and right rear wheel pairs through reduction
 * gears and viscous differentials. OnInitialize builds this block graph once. Each step,
 * DoUpdateBlocks reads the data bus input channel, shapes throttle, retarder and brake demands,
 * and sets motor, alternator, brake and steering values. DoUpdateData then publishes engine and
 * transmission state, and OnGUI draws the telemetry text that DoUpdateBlocks stores.
 */
using UnityEngine;

using EdyCommonTools;
using VehiclePhysics;


namespace VehiclePhysics.Specialized
{
	public class VPDieselElectricController : VehicleBase
	{
		[Header("Diesel Electric Controller")]
		public VPWheelCollider wheelFL;
		public VPWheelCollider wheelFR;
		public VPWheelCollider wheelRL0;
		public VPWheelCollider wheelRR0;
		public VPWheelCollider wheelRL1;
		public VPWheelCollider wheelRR1;
		/// <summary>
		/// Hidden, disabled seventh wheel that anchors the engine/alternator branch of the block
		/// graph; it never touches the ground.
		/// </summary>
		public VPWheelCollider dummyWheel;

		[Header("Telemetry")]
		public bool showTelemetry = false;
		public Vector2 telemetryPosition = new Vector2(8, 8);
		public Font font = null;


		[Header("Settings")]
		public bool forwardSpeedLimit = false;
		public float forwardSpeedLimitKph = 10.0f;
		public float reverseSpeedLimitKph = 5.0f;
		public float cruiseControlSpeedKph = 20.0f;
		public float autoRetarderSpeedKph = 20.0f;
	
		public TireFriction tireFriction = new TireFriction();
		public Steering.Settings steering = new Steering.Settings();

		[Header("Diesel Generator")]
		public Engine.Settings engine = new Engine.Settings();
		[Range(0.0f, 1.0f)]
		public float electricEfficiency = 0.85f;
		/// <summary>
		/// Field rpm floor for the generator; engine rpm below this lowers the floor with it (see
		/// engineMinRpm in DoUpdateBlocks).
		/// </summary>
		public float electricMinRpm = 880.0f;
		/// <summary>
		/// While a gear is engaged, the throttle is raised automatically until the engine reaches
		/// this rpm.
		/// </summary>
		public float activityMinRpm = 900.0f;


		[Header("Transmission")]
		public float motorReductionRatio = 10.0f;
		public float converterMinRpm = 300.0f;
		public float converterMaxRpm = 3000.0f;
		public float converterRatioAtMinRpm = 4.0f;
		public float converterRatioAtMaxRpm = 1.0f;
		[Range(0.0f, 1.0f)]
		public float converterCurveBias = 0.20f;
		public float converterMultiplier = 0.6f;
		public float transmissionMaxSlipRpm = 200.0f;
		[Range(0.0f, 1.0f)]
		public float steerTorqueTransfer = 0.20f;
		public float gearChangeMaxSpeedKph = 0.5f;

		[Header("Retarder")]
		public float retarderMinRpm = 100.0f;
		public float retarderMaxRpm = 1200.0f;
		public float retarderMultiplier = 1.8f;
		public float retarderToLoadDumpSpeedKph = 5.0f;
		[Range(0.0f, 1.0f)]
		public float retarderToLoadDumpPedalRange = 0.7f;

		[Header("Brakes")]
		public float frontServiceBrakeTorque = 1e5f;
		public float rearServiceBrakeTorque = 2e5f;
		[Range(0.0f, 1.0f)]
		public float serviceToRetarderRange = 0.7f;
		[Range(0.0f, 1.0f)]
		public float maxServiceToRetarderInput = 0.5f;


		[Header("Ramps")]
		[Range(0.0f, 1.0f)]
		public float forwardLimitRamp = 0.5f;
		[Range(0.0f, 1.0f)]
		public float reverseLimitRamp = 0.5f;
		[Range(0.0f, 1.0f)]
		public float cruiseControlRamp = 0.5f;
		[Range(0.0f, 1.0f)]
		public float autoRetarderRamp = 0.25f;
		[Range(0.0f, 1.0f)]
		public float activityRpmRamp = 0.1f;



		/// <summary>
		/// Maps the normalized motor rpm to the converter ratio with a bias curve, via BiasedLerp.
		/// </summary>
		private BiasedRatio m_converterRatio = new BiasedRatio();

		// Input
		[Header("Input")]
		public bool loadDumpBrakeSwitch = false;
		public bool parkingBrakeSwitch = false;
		public enum AutoSpeedMode
		{
			Off = 0,
			Cruise,
			Retarder
		}
		public AutoSpeedMode autoSpeedMode = AutoSpeedMode.Off;


		// Telemetry
		private GUIStyle m_textStyle = new GUIStyle();


		// Blocks
		Engine m_engine;
		TorqueInjector m_alternator;
		DirectDrive m_motorL;
		DirectDrive m_motorR;
		Gear m_reductionL;
		Gear m_reductionR;
		/// <summary>
		/// 2 = reverse, 3 = neutral, 4 = forward, matching the gear number in input slot 6;
		/// gearDirection is derived as m_gearMode - 3.
		/// </summary>
		int m_gearMode;
		int m_prevGearMode;
		/// <summary>
		/// Written in DoUpdateBlocks and read again by DoUpdateData for output slot 16.
		/// </summary>
		float m_converterRpm;
		Steering m_steering;


		// Telemetry
		string m_telemetry = "";


		// -----------------------------------------------------------------------------------------


		protected override void OnInitialize()
		{
			UpdateTextStyle();

			// Slots 0-1 are the front wheels, 2-5 the rear wheels, and 6 the dummy wheel that
			// carries the engine.
			SetNumberOfWheels(7);

			if (wheelFL == null  ||  wheelFR == null  || wheelRL0 == null  ||  wheelRR0 == null  ||  wheelRL1 == null  ||  wheelRR1 == null)
			{
				Debug.LogError("Missing VPWheelCollider");
				// Returns before any block is created, so the engine, motors and steering stay
				// unassigned.
				return;
			}

			ConfigureWheelData(wheelState[0], wheels[0], wheelFL, true);
			ConfigureWheelData(wheelState[1], wheels[1], wheelFR, true);
			// Rear order is RL0, RL1, RR1, RR0, so slots 2-3 are the left pair and 4-5 the right
			// pair; GetWheelIndex relies on this order.
			ConfigureWheelData(wheelState[2], wheels[2], wheelRL0);
			ConfigureWheelData(wheelState[3], wheels[3], wheelRL1);
			ConfigureWheelData(wheelState[4], wheels[4], wheelRR1);
			ConfigureWheelData(wheelState[5], wheels[5], wheelRR0);
			ConfigureWheelData(wheelState[6], wheels[6], dummyWheel);
			dummyWheel.hidden = true;
			dummyWheel.enabled = false;

			m_engine = new Engine();
			m_alternator = new TorqueInjector();
			m_engine.settings = engine;
			// Chain: dummy wheel ← alternator torque injector ← engine; the alternator torque set
			// each step loads the engine.
			Block.Connect(wheels[6], m_alternator, m_engine);

			m_motorL = new DirectDrive();
			m_motorR = new DirectDrive();
			m_reductionL = new Gear();
			m_reductionR = new Gear();

			Differential dL = new Differential();
			Differential dR = new Differential();
			dL.settings.type = Differential.Type.Viscous;
			dR.settings.type = Differential.Type.Viscous;
			dL.settings.powerStiffness = 0.95f;
			dR.settings.powerStiffness = 0.95f;
			dL.settings.coastStiffness = 0.95f;
			dR.settings.coastStiffness = 0.95f;
			dL.settings.gearRatio = 1.0f;
			dR.settings.gearRatio = 1.0f;

			// Each side's two wheels share one viscous differential with a 1:1 ratio, so each
			// motor drives a wheel pair on its own side.
			Block.Connect(wheels[2], dL, 0);
			Block.Connect(wheels[3], dL, 1);
			Block.Connect(wheels[4], dR, 0);
			Block.Connect(wheels[5], dR, 1);
			Block.Connect(dL, m_reductionL, m_motorL);
			Block.Connect(dR, m_reductionR, m_motorR);

			m_steering = new Steering();
			m_steering.settings = steering;
			m_steering.AddWheel(wheelState[0], GetWheelLocalPosition(wheelState[0].wheelCol), Steering.SteeringMode.Steerable, 1.0f);
			m_steering.AddWheel(wheelState[1], GetWheelLocalPosition(wheelState[1].wheelCol), Steering.SteeringMode.Steerable, 1.0f);

			m_gearMode = 3;		// Neutral
			m_prevGearMode = m_gearMode;
			// Starts in neutral and writes it to the input channel, so the first DoUpdateBlocks
			// reads a valid gear.
			data.Set(0, 6, m_gearMode);		// Input channel, gear number

			m_converterRpm = 0.0f;
		}


		private void ConfigureWheelData(WheelState ws, Wheel wheel, VPWheelCollider wheelCol, bool steerable = false)
		{
			ws.wheelCol = wheelCol;
			ws.steerable = steerable;
			wheel.tireFriction = tireFriction;
			wheel.radius = wheelCol.radius;
			wheel.mass = wheelCol.mass;
		}


		protected override void DoUpdateBlocks()
		{
			// Get input
			int[] inputs = data.Get(0);
			int ignitionSwitch = inputs[9];
			// Bus inputs are integers scaled by 10000; 7500 becomes 0.75.
			float accelerator = Mathf.Clamp01(inputs[1] / 10000.0f);
			float retarder = Mathf.Clamp01(inputs[2] / 10000.0f);
			float shifter = Mathf.Clamp01(inputs[4] / 10000.0f);
			float steer = Mathf.Clamp(inputs[0] / 10000.0f, -1.0f, 1.0f);

			// Values outside 2..4 are forced into the reverse/neutral/forward range.
			m_gearMode = Mathf.Clamp(inputs[6], 2, 4);
			if (m_gearMode != m_prevGearMode)
			{
				// Avoid mode change at high speed
				if ((m_gearMode == 4 && speed < -gearChangeMaxSpeedKph/3.6f) ||
					(m_gearMode == 2 && speed > gearChangeMaxSpeedKph/3.6f))
				{
					m_gearMode = m_prevGearMode;
				}
				else
				{
					m_prevGearMode = m_gearMode;
				}
			}

			float activityInput = 0.0f;
			if (m_gearMode != 3)
			{
				// When shifting from N to a gear, apply throttle automatically until the Gen/Motor unit is active.
				// Once it's moving, let the 'accelerator' input fully control the throttle and avoid jerky shifts.
				activityInput = Mathf.Clamp01((activityMinRpm - m_engine.sensorRpm) * activityRpmRamp);
				accelerator = activityInput + accelerator * (1 - activityInput);
			}
				
			// Speed ramps
			float absSpeedKph = MathUtility.FastAbs(speed) * 3.6f;
			if (m_gearMode == 2)
			{
				// Avoid going to reverse too fast
				float reverseAxis = Mathf.Clamp01((reverseSpeedLimitKph - absSpeedKph) * reverseLimitRamp * 3.6f);
				accelerator = Mathf.Min(accelerator, reverseAxis);
			}
			else if (m_gearMode == 4)
			{
				// Forward speed ramps
				float cruiseControlAxis = 0.0f;
				if (autoSpeedMode == AutoSpeedMode.Cruise)
				{
					cruiseControlAxis = Mathf.Clamp01((cruiseControlSpeedKph - absSpeedKph) * cruiseControlRamp * 3.6f);
				}
				float forwardSpeedLimitAxis = 1.0f;
				if (forwardSpeedLimit)
				{
					forwardSpeedLimitAxis = Mathf.Clamp01((forwardSpeedLimitKph - absSpeedKph) * forwardLimitRamp * 3.6f);
				}

				// Cruise control can only raise the throttle and the speed limit can only lower
				// it, so the limit takes priority.
				accelerator = Mathf.Min(Mathf.Max(accelerator, cruiseControlAxis), forwardSpeedLimitAxis);
			}

			// Automatic brake
			if (m_gearMode != 2 && autoSpeedMode == AutoSpeedMode.Retarder)
			{
				// Applies retarding force above the set speed. With 20 kph and a 0.25 ramp, the
				// value is 0.45 at 20.5 kph and reaches 1 at about 21.1 kph.
				float autoBrakeAxis = Mathf.Clamp01((absSpeedKph - autoRetarderSpeedKph) * autoRetarderRamp * 3.6f);
				retarder = Mathf.Max(retarder, autoBrakeAxis);
			}

			// Map pedal input to axles
			float serviceInput = Mathf.InverseLerp(0.0f, serviceToRetarderRange, shifter);
			if (shifter > serviceToRetarderRange)
			{
				float retarderAxis = Mathf.InverseLerp(serviceToRetarderRange, 1.0f, shifter);
				retarder = Mathf.Max(retarder, retarderAxis * maxServiceToRetarderInput);
			}

			bool retarderInvolved = retarder > 0.05f;
			bool serviceInvolved = shifter > 0.05f;

			m_engine.ignitionInput = ignitionSwitch;
			// While braking or retarding, the driver's throttle is ignored and only the automatic
			// activity throttle remains.
			m_engine.throttleInput = (retarderInvolved || serviceInvolved)? activityInput : accelerator;

			m_motorL.maxRpm = Mathf.Infinity;
			m_motorR.maxRpm = Mathf.Infinity;
			m_motorL.motorInput = m_engine.sensorWorking? 1.0f : 0.0f;
			m_motorR.motorInput = m_motorL.motorInput;
			m_reductionL.ratio = motorReductionRatio;
			m_reductionR.ratio = motorReductionRatio;

			// Compute gear direction:
			//
			// -1 = Reverse, 0 = Neutral, 1 = Forward
			//
			int gearDirection = m_gearMode - 3;

			float retarderSpeedRamp;
			if (gearDirection == 0  &&  retarderInvolved)
			{
				// In neutral the retarder still works: direction follows the travel sign. Its
				// strength fades in between half and full retarderToLoadDumpSpeedKph. At 3.75 kph
				// with a 5 kph setting and a retarder of 0.8, this gives 0.5·0.8 = 0.4.
				gearDirection = speed >= 0.0f ? 1 : -1;
				retarderSpeedRamp = retarder * Mathf.InverseLerp(retarderToLoadDumpSpeedKph * 0.5f, retarderToLoadDumpSpeedKph, absSpeedKph);
			}
			else
			{
				retarderSpeedRamp = 1.0f;
			}

			// Calculate the torque converter and motor forces
			float motorsRpm = (m_motorL.angularVelocity + m_motorR.angularVelocity) * 0.5f * Block.WToRpm;
			float convRatioLerpK = Mathf.InverseLerp(converterMinRpm, converterMaxRpm, MathUtility.FastAbs(motorsRpm));
			// The ratio carries the direction sign, so it is zero in neutral unless the retarder
			// supplied a direction above. It runs from 4 at 300 rpm to 1 at 3000 rpm, shaped by
			// the bias.
			float convRatio = m_converterRatio.BiasedLerp(converterRatioAtMinRpm, converterRatioAtMaxRpm, convRatioLerpK, converterCurveBias) * gearDirection;
			m_converterRpm = motorsRpm * convRatio * converterMultiplier;

			// Only low rpm's can go below the minimum generator rpm (no retarder)
			float engineMinRpm = Mathf.Min(m_engine.sensorRpm, electricMinRpm);

			// Calculate the final torque converter/generator rpm mixing the negative slip range
			float alternatorFieldRpm = m_converterRpm < 0.0f? engineMinRpm + m_converterRpm : Mathf.Max(m_converterRpm, engineMinRpm);

			// Apply the 'slip' effect:  engine revs go up but the torque converter and motor rpm's are lagging behind
			float transmissionSlip = (m_engine.sensorRpm - alternatorFieldRpm) / transmissionMaxSlipRpm * retarderSpeedRamp;

			// Engine torque passing through the torque converter
			float flywheelPower = m_engine.CalculateTorque(m_engine.sensorRpm, 1.0f) * electricEfficiency;
			float electricTorque = Mathf.Clamp(transmissionSlip, -1.0f, 1.0f) * flywheelPower;

			// Calculate L and R motor torques to achieve the desired dynamic steering.
			// This doesn't affect straigh-line drive and braking, which is done by the engine.
			float steerTransfer = (steer * Mathf.Clamp01(steerTorqueTransfer)) * 0.5f + 0.5f;
			
			float transferL, transferR;
			
			// When torque opposes the motors' rotation (braking), the shares swap so the steering
			// effect keeps its side. Mathf.Sign treats zero as positive.
			if (Mathf.Sign(motorsRpm) == Mathf.Sign(electricTorque))
			{
				transferL = steerTransfer;
				transferR = (1-steerTransfer);
			}
			else
			{
				transferL = (1-steerTransfer);
				transferR = steerTransfer;
			}

			// Including convRatio makes both motor torques zero whenever gearDirection is zero.
			m_motorL.maxMotorTorque = electricTorque * convRatio * transferL;
			m_motorR.maxMotorTorque = electricTorque * convRatio * transferR;

			// Generator retarder effect
			if (gearDirection != 0)
				m_alternator.torque = -(m_motorL.torque + m_motorR.torque) / convRatio / electricEfficiency * Mathf.Max(1.0f, transmissionSlip);
			else
				m_alternator.torque = 0.0f;

			// Brakes
			
			// Deep retarder integration
			float loadDumpRatio = Mathf.Lerp(retarderToLoadDumpPedalRange, 1.0f, absSpeedKph / retarderToLoadDumpSpeedKph);
			float retarder1 = Mathf.Clamp01(retarder / loadDumpRatio);
			float retarder2 = retarder > loadDumpRatio? (retarder - loadDumpRatio) / (1.0f - loadDumpRatio) : 0.0f;

			float retarderRpmRatio = Mathf.InverseLerp(retarderMinRpm, retarderMaxRpm, MathUtility.FastAbs(motorsRpm));
			// Retarder torque scales with engine torque, converter ratio, reduction and motor rpm
			// (0 below retarderMinRpm, full at retarderMaxRpm). It is split evenly across the four
			// rear wheels.
			float retarderTorque = MathUtility.FastAbs(retarder1 * flywheelPower * convRatio * motorReductionRatio * retarderRpmRatio * retarderMultiplier * retarderSpeedRamp);
			wheels[2].AddBrakeTorque(retarderTorque*0.25f);
			wheels[3].AddBrakeTorque(retarderTorque*0.25f);
			wheels[4].AddBrakeTorque(retarderTorque*0.25f);
			wheels[5].AddBrakeTorque(retarderTorque*0.25f);

			// Front axle
			float frontBrake = frontServiceBrakeTorque * serviceInput;
			wheels[0].AddBrakeTorque(frontBrake*0.5f);
			wheels[1].AddBrakeTorque(frontBrake*0.5f);

			// Rear axle
			float loadDumpBrake = ignitionSwitch < 0? 0.0f : (loadDumpBrakeSwitch? 1.0f : retarder2);
			float parkingBrake  = parkingBrakeSwitch? 1.0f : 0.0f;
			float rearBrake = Mathf.Max(serviceInput, Mathf.Max(loadDumpBrake, parkingBrake)) * rearServiceBrakeTorque;

			wheels[2].AddBrakeTorque(rearBrake*0.5f);
			wheels[3].AddBrakeTorque(rearBrake*0.5f);
			wheels[4].AddBrakeTorque(rearBrake*0.5f);
			wheels[5].AddBrakeTorque(rearBrake*0.5f);

			// Steering
			m_steering.steerInput = steer;
			m_steering.DoUpdate();

			// Telemetry
			if (showTelemetry)
			{
				// The string is rebuilt only while telemetry is shown; OnGUI displays the last
				// stored text.
				m_telemetry =
				string.Format("Left motor (rpm):       {0,4:0.}", m_motorL.angularVelocity * Block.WToRpm) +
				string.Format("\nRight motor (rpm):      {0,4:0.}", m_motorR.angularVelocity * Block.WToRpm) +
				string.Format("\nCombined:               {0,4:0.}  ({1})", motorsRpm, convRatioLerpK.ToString("0%")) +
				string.Format("\nConverter ratio:      {0,6:0.000}", convRatio) +
				string.Format("\nConverter rpm:         {0,5:0.}", m_converterRpm) +
				string.Format("\nAleternator field rpm: {0,5:0.}", alternatorFieldRpm) +
				string.Format("\nTransmission slip:    {0,6:0.000}", transmissionSlip) +
				string.Format("\nAlternator torque:    {0,6:0.}", m_alternator.torque) +
				string.Format("\nElectric torque:      {0,6:0.}", electricTorque) +
				string.Format("\nLeft wheel torque:    {0,6:0.}  ({1})", m_motorL.torque, transferL.ToString("0%")) +
				string.Format("\nRight wheel torque:   {0,6:0.}  ({1})", m_motorR.torque, transferR.ToString("0%")) +
				string.Format("\n\nRetarder ratio:          {0,6:0.000}", retarderRpmRatio) +
				string.Format("\nRetarder brake torque:{0,9:0.}", retarderTorque) +
				string.Format("\nFront brake torque:   {0,9:0.}", frontBrake) +
				string.Format("\nRear brake torque:    {0,9:0.}\n", rearBrake);

			}
		}


		protected override void DoUpdateData()
		{
			// Output to Data Bus Output channel
			int[] output = data.Get(1);
			// Output values are scaled by 1000 into integers; for example, a speed of 12.345 m/s
			// becomes 12345.
			output[0] = (int)(speed * 1000);
			output[1] = (int)(m_engine.sensorRpm * 1000);
			output[2] = m_engine.sensorStalled? 1 : 0;
			output[3] = m_engine.sensorWorking? 1 : 0;
			output[4] = m_engine.sensorStarting? 1 : 0;
			output[5] = m_engine.sensorRpmLimiter? 1 : 0;
			// A negative engine load is reported as -1 instead of being scaled.
			output[6] = m_engine.sensorLoad < 0.0f? -1 : (int)(m_engine.sensorLoad * 1000);
			output[7] = (int)(m_engine.sensorFlywheelTorque * 1000);
			output[8] = (int)(m_engine.sensorPower * 1000);
			output[9] = (int)(m_engine.sensorFuelRate * 1000);
			output[21] = (int)(m_engine.CalculateInstantFuelConsumption(speed) * 1000);
			output[13] = m_gearMode;
			output[16] = (int)(m_converterRpm * 1000);

			// Echo input
			data.Get(0)[6] = m_gearMode;
		}


		// OPTIONAL
		//
		// Simple telemetry using OnGUI
		
		void OnGUI()
		{
			if (showTelemetry)
			{
				const float width = 260.0f;
				// Sized for 16 text lines plus a 24-pixel title area and 12 pixels of padding.
				float height = 16.0f * m_textStyle.lineHeight + 24.0f + 12.0f;
				// Negative coordinates anchor from the right or bottom edge. An x of -8 places the
				// box at Screen.width - 8 - 260.
				float posX = telemetryPosition.x < 0? Screen.width + telemetryPosition.x - width : telemetryPosition.x;
				float posY = telemetryPosition.y < 0? Screen.height + telemetryPosition.y - height : telemetryPosition.y;
			
				Rect area = new Rect(posX, posY, width, height);
				GUI.Box(area, "Diesel-Engine controller");

				area.x += 8.0f;
				area.y += 24.0f;
				GUI.Label(area, m_telemetry, m_textStyle);
			}
		}


		void UpdateTextStyle()
		{
			// Called from OnInitialize, so the style takes the font value present at that time.
			m_textStyle.font = font;
			m_textStyle.fontSize = 10;
			m_textStyle.normal.textColor = Color.white;
		}


		/// <summary>
		/// Axle 0 maps positions to slots 0-1 and axle 1 to slots 2-5, clamping out-of-range
		/// positions to the ends. Any other axle returns -1.
		/// </summary>
		public override int GetWheelIndex (int axle, WheelPos position = WheelPos.Default )
		{
			if (axle == 0)
			{
				int lr = (int)position;
				if (lr < 0) lr = 0; else if (lr >= 2) lr = 1;
				return lr;
			}
			if (axle == 1)
			{
				int lr = (int)position;
				if (lr < 0) lr = 0; else if (lr >= 4) lr = 3;
				return lr + 2;
			}
			return -1;
		}


		public override int GetAxleCount ()
		{
			return 2;
		}


		public override int GetWheelsInAxle (int axle)
		{
			switch (axle)
			{
			case 0: return 2;
			case 1: return 4;
			default: return 0;
			}
		}


		/// <summary>
		/// Exposes the engine block and its settings to callers that ask by type; any other type
		/// gives null.
		/// </summary>
		public override System.Object GetInternalObject (System.Type type)
		{
			if (type == typeof(Engine)) return m_engine;
			if (type == typeof(Engine.Settings)) return engine;
			return null;
		}
	}
}
