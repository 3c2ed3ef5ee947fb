/*
 * Common sensor contract: an enabled flag, an Update step, scene teardown, and optional enable and
 * disable hooks.
 */
namespace Perception.Sensor
{
    public abstract class SensorBase
    {
        public bool enabled = true;
        public abstract void Update();
        public abstract void FinalizeInScene();
        public virtual void OnEnable()
        {
            
        }

        public virtual void OnDisable()
        {

        }
    }
}
