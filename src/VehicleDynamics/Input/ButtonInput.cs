using System;
using System.Collections.Generic;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// Buttons that set a value of the input channel of the bus: the first of them pressed sets its value.
    /// </summary>
    [Serializable]
    public class ButtonInput : VehicleDynamicsProBasicInputModule
    {
        public int idValue;

        public List<InputToValue> inputs = new List<InputToValue>();

        public override void Update()
        {
            SetListValue(inputs, idValue);
        }
    }
}
