/*
 * Couples two wheels like an anti-roll bar. On each physics step it takes the difference of their
 * compressions, scales it by Coefficient, and gives the result to the first wheel and its negative
 * to the second.
 */
using UnityEngine;

public class JALTALORTrafficAntiRollBar : MonoBehaviour
{
    [SerializeField]
    private Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts.SMKTrafficSimpleCar_Wheel _wheel1;

    [SerializeField]
    private Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts.SMKTrafficSimpleCar_Wheel _wheel2;

    /// <summary>
    /// This stiffness turns the compression difference into force.
    /// </summary>
    public float Coefficient = 6000f;

    public Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts.SMKTrafficSimpleCar_Wheel Wheel2
    {
        get
        {
            return _wheel2;
        }

        set
        {
            _wheel2 = value;
        }
    }

    public Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts.SMKTrafficSimpleCar_Wheel Wheel1
    {
        get
        {
            return _wheel1;
        }

        set
        {
            _wheel1 = value;
        }
    }

    public JALTALORTrafficAntiRollBar(
         Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts.SMKTrafficSimpleCar_Wheel wheel1,
         Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts.SMKTrafficSimpleCar_Wheel wheel2,
         float coefficient)
    {
        _wheel1 = wheel1;
        _wheel2 = wheel2;
        Coefficient = coefficient;

    }

    private void FixedUpdate()
    {
        // For example, compressions of 0.3 and 0.1 with the default 6000 give 1200 on wheel one
        // and -1200 on wheel two; equal compressions give zero on both.
        var antiRolling = (_wheel1.Compression - _wheel2.Compression) * Coefficient;
        _wheel1.AntiRollBarForce = antiRolling;
        _wheel2.AntiRollBarForce = -antiRolling;
    }
}
