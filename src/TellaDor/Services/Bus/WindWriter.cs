/*
 * Rescales the drag force magnitude using the 0 to 20000 and 0 to 1 ranges, then clamps the result
 * to 0..1 before writing it as wind intensity.
 */
using UnityEngine;

namespace TellaDor.Services.Bus
{
    public class WindWriter : ComponentWriter<IDragForce, WindWriter>, IBusWriter
    {
        #region IBusWriter

        public void Write()
        {
            bus.Write(DataBusKey.WindIntensity, Mathf.Clamp(component.ForceMagnitude.Scale(0, 20000, 0, 1), 0, 1));
        }

        public void Dispose()
        {

        }

        #endregion IBusWriter

    }
}
