/*
 * Each physics step turns a subclass-supplied engine fuel rate into grams per second and liters,
 * drains the tank by that amount, and derives per-distance consumption, CO2 figures, running
 * means, totals and a remaining range. Subclasses provide the vehicle link through the abstract
 * hooks: raw fuel rate, speed, minimum speed, on-state, and how the fill level is passed back to
 * the engine. FixedUpdate's order matters: the tank is drained before SetFuelFlowToVehicle so the
 * engine sees the current fill, and speed measures are computed before they feed the means and the
 * range. A FilteredSignalEdge watches IsReserve and raises OnReserve.
 */
using UnityEngine;

namespace VehicleDynamics{
	public abstract class BaseFuelTank : MonoBehaviour, IFuelTank
	{
		[SerializeField] private Fuel fuel;
		
		private float fuelRate;
		private float consumptionInLitersPerHour;
		private float deltaConsumptionInLiters;
		private float accumulatedConsumptionInLiters;
		private float consumption;
		private float consumptionInKmPerLiter;
		private TinyMean meanFuelRate=new TinyMean();
		private TinyMean meanConsumption=new TinyMean();
		private TinyMean meanConsumptionInKmPerLiter=new TinyMean();
		
		[SerializeField] private float capacity;
		[SerializeField] private float quantity;
		/// <summary>
		/// The raw vehicle rate is divided by this factor times fuel.AirFuelRatio in
		/// CalculateFuelRate.
		/// </summary>
		[SerializeField] private float consumptionCorrectionFactor = 3.6f;
		[SerializeField] private float fillRate = 1f;
		
		private float range;
		
		private TinyMean meanEmissionsCo2InGramsPerKm=new TinyMean();
		[SerializeField] private float fineRate;
		[SerializeField] private float reserveRate;
		private FilteredSignalEdge OnReserveDetector;

		private float emissionsCo2;
		private float accumulateEmissionsCo2InKg;
		private float emissionsCo2InGramsPerKm;
		private bool sufficientSpeed;

		private TinyMean meanSpeed = new TinyMean();
		private float minSpeed = 3f;
		private bool sufficientMeanSpeed;
		private float speed;

		protected abstract void Init();
		protected abstract float GetFuelRateFromVehicle();
		protected abstract void SetFuelFlowToVehicle();
		protected abstract float GetVehicleSpeed();
		protected abstract float GetVehicleSpeedInKmPerHour();
		protected abstract float GetMinSpeed();
		protected abstract bool IsVehicleOn();

		public float FuelRate => fuelRate;

		public bool SufficientSpeed => sufficientSpeed;

		public bool SufficientMeanSpeed => sufficientMeanSpeed;
		public float Consumption => consumption;
		public float ConsumptionInKmPerLiter => consumptionInKmPerLiter;
		public float ConsumptionInLitersPerHour => consumptionInLitersPerHour;
		public float DeltaConsumption => deltaConsumptionInLiters;
		public float AccumulatedConsumption => accumulatedConsumptionInLiters;
		public float EmissionsCo2 => emissionsCo2;
		public float AccumulateEmissionsCo2InKg => accumulateEmissionsCo2InKg;
		public float MeanConsumption => meanConsumption.Mean;
		public float MeanConsumptionInKmPerLiter => meanConsumptionInKmPerLiter.Mean;
		public float EmissionsInGramsPerKm => emissionsCo2InGramsPerKm;
		public float MeanEmissionsInGramsPerKm => meanEmissionsCo2InGramsPerKm.Mean;
		public float Capacity => capacity;
		public float Quantity => quantity;
		public float FillRate => fillRate;
		public float Range => range;
		public event System.Action OnReserve;

		private void Awake(){
			// The detector samples IsReserve each FixedUpdate, and FireOnReserve passes the event
			// on only while its HighPulse is set.
			OnReserveDetector = new FilteredSignalEdge(IsReserve, 0.1f,0.1f);
			OnReserveDetector.OnHigh += FireOnReserve;
			// Reading the subclass minimum here replaces the field's default of 3 before any
			// FixedUpdate uses it.
			minSpeed = GetMinSpeed();
			Init();
		}

		private void FixedUpdate(){
			CalculateFuelRate();
			CalculateEmissions();
			CalculateQuantity();
			SetFuelFlowToVehicle();
			CalculateMeasuresRelatedToSpeed();
			CalculateMeans();
			CalculateMeasuresRelatedToMeanSpeed();
			CalculateAccumulates();
			OnReserveDetector.Update();
		}

		private void CalculateFuelRate(){
			fuelRate = GetFuelRateFromVehicle();
			// Worked example: a raw rate of 52.2 with factor 3.6 and ratio 14.5 gives 1 g/s; with
			// deltaTime 0.02 and density 0.8 the step drains 0.02 g / 800 = 0.000025 L, and the
			// hourly figure is 1 × 3.6 / 0.8 = 4.5 L/h.
			fuelRate /= consumptionCorrectionFactor*fuel.AirFuelRatio;
			// Negative readings are clamped so the tank is never refilled by consumption.
			fuelRate = Mathf.Max(0f, fuelRate);
			deltaConsumptionInLiters = ConvertGramsToLiters(fuelRate*Time.deltaTime, fuel.Density);
			consumptionInLitersPerHour = ConvertGramsPerSecondsToLitersPerHour(fuelRate, fuel.Density);
		}

		private void CalculateEmissions(){
			// The factor 1000 is undone in CalculateAccumulates, which divides by 1000 when adding
			// to the kilogram total.
			emissionsCo2 = deltaConsumptionInLiters * fuel.Co2 * 1000f;
		}

		private void CalculateQuantity(){
			SetQuantity(quantity - deltaConsumptionInLiters);
		}

		private void CalculateMeasuresRelatedToSpeed(){
			speed = GetVehicleSpeed();
			speed = Mathf.Abs(speed);
			sufficientSpeed = speed > minSpeed;
			// Below minSpeed both per-distance figures are forced to 0, keeping a near-zero speed
			// out of the divisor; e.g. 1 g/s at 20 m/s with density 0.8 gives 100 / (0.8 × 20) =
			// 6.25 L/100 km.
			consumption = sufficientSpeed ?
				ConvertGramsPerSecondsToLitersPer100Km(fuelRate, speed, fuel.Density) : 0;
			// Continuing the example, 72 km/h divided by 4.5 L/h gives 16 km/L, the inverse of
			// 6.25 L/100 km.
			consumptionInKmPerLiter = sufficientSpeed ?
				ConvertLitersPerHourToKmPerLiter(consumptionInLitersPerHour,Mathf.Abs(GetVehicleSpeedInKmPerHour()))
				: 0f;
			// Multiplying L/100 km by Co2 and then by 10 gives the per-km figure, e.g. 6.25 × 2.3
			// × 10 = 143.75.
			emissionsCo2InGramsPerKm = consumption * fuel.Co2;
			emissionsCo2InGramsPerKm *= 10f;
		}

		private void CalculateMeans(){
			// Means are only fed while the vehicle is on, so time spent off does not pull the
			// averages toward zero.
			if(!IsVehicleOn()){
				return;
			}
			meanSpeed.Add(speed);
			meanFuelRate.Add(fuelRate);
			meanConsumption.Add(consumption);
			meanConsumptionInKmPerLiter.Add(consumptionInKmPerLiter);
			meanEmissionsCo2InGramsPerKm.Add(emissionsCo2InGramsPerKm);
		}

		private void CalculateMeasuresRelatedToMeanSpeed(){
			sufficientMeanSpeed = meanSpeed.Mean > minSpeed;
			// Range is recomputed only while the current speed is sufficient; otherwise it keeps
			// its last value, e.g. 40 L / 6.25 × 100 = 640 km.
			if (sufficientSpeed){
				range = quantity/MeanConsumption;
				range *= 100f;
			}
		}

		private void CalculateAccumulates(){
			accumulateEmissionsCo2InKg += emissionsCo2 / 1000f;
			accumulatedConsumptionInLiters += deltaConsumptionInLiters;
		}

		public void SetFull(){
			SetFillRate(1f);
		}

		public void SetEmpty(){
			SetFillRate(0f);
		}
		
		public void SetFillRate(float rate){
			SetQuantity(capacity*rate);
		}

		private void SetQuantity(float newQuantity){
			// Every change to the level goes through here, so quantity stays within 0..capacity
			// and fillRate always matches it.
			quantity = Mathf.Clamp(newQuantity, 0f, capacity);
			fillRate = quantity / capacity;
		}

		public bool IsFull(){
			// Approximately is used because per-step float drains rarely land exactly on 0 or 1.
			return Mathf.Approximately(fillRate, 1f);
		}

		public bool IsEmpty(){
			return Mathf.Approximately(fillRate, 0f);
		}

		public bool IsFine(){
			return fillRate > fineRate;
		}

		public bool IsReserve(){
			return fillRate < reserveRate;
		}

		public bool IsMedium(){
			// Medium is the band between the reserveRate and fineRate thresholds.
			return !IsFine() && !IsReserve();
		}

		private void FireOnReserve(){
			if(OnReserveDetector.HighPulse && OnReserve!=null){
				OnReserve();
			}
		}

		private void OnDestroy(){
			// Guards against Awake never having run, in which case the detector was never created.
			if(OnReserveDetector!=null){
				OnReserveDetector.OnHigh-=FireOnReserve;
			}
		}
		
		public static float ConvertGramsPerSecondsToLitersPer100Km(float gramsPerSeconds, float speedInMeterPerSeconds, float densityInKgPerLiter){
			return (gramsPerSeconds * 100f) / (densityInKgPerLiter * speedInMeterPerSeconds);
		}

		public static float ConvertGramsPerSecondsToLitersPerHour(float gramsPerSeconds, float densityInKgPerLiter) {
			return (gramsPerSeconds * 3.6f) / densityInKgPerLiter;
		}

		public static float ConvertGramsToLiters(float grams, float densityInKgPerLiter){
			return grams / (1000 * densityInKgPerLiter);
		}

		private float ConvertLitersPerHourToKmPerLiter(float consumptionInLitersPerHour, float speed){
			var answer = speed / consumptionInLitersPerHour;
			// A zero hourly consumption makes the division infinite, and that case is reported as
			// 0 km/L.
			if(float.IsInfinity(answer) == false){
				return answer;
			} else{
				return 0f;
			}
		}

	}
}
