namespace VehicleDynamics
{
    /// <summary>
    /// Integrates a rate over time by the trapezoidal rule: each update adds the area between the previous value and
    /// the new one over the time step. The value before the first update is zero.
    /// </summary>
    public class TrapezoidalQuadrature
    {
        private float lastValue;

        public float SumArea { get; private set; }

        public void Update(float value, float deltaTime)
        {
            SumArea += (lastValue + value) * 0.5f * deltaTime;
            lastValue = value;
        }
    }
}
