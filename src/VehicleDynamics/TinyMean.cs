namespace VehicleDynamics
{
    /// <summary>
    /// Running mean of the values added, kept in constant memory (the count and the mean so far).
    /// </summary>
    public class TinyMean
    {
        private int count;

        public float Mean { get; private set; }

        public void Add(float value)
        {
            count++;
            Mean += (value - Mean) / count;
        }
    }
}
