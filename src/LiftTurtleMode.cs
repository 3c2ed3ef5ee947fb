using TellaDor.Services;
using UnityEngine;
using VehiclePhysics;
using Zenject;

/// <summary>
/// Clase que controla el torque y maximas revoluciones del motor de la elevadora. 
/// Se subscribe al input de la marcha reducida que activa un incremento del torque y las rpm en detrimento de la velocidad de desplazamiento.
/// </summary>
public class LiftTurtleMode : MonoBehaviour
{
    //Valores Torque normal
    private float normalTorque;
    [SerializeField]
    private float turtleTorque;

    private float normalPeakTorque;
    [SerializeField]
    private float turtlePeakTorque;

    private float normalPeakRPM;
    [SerializeField]
    private float turtlePeakRPM;

    private float normalMaxRPM;
    [SerializeField]
    private float turtleMaxRPM;

    private VPVehicleController m_vehicle;

    [Inject]
    private IInputService inputService;

    /// <summary>
    /// The original engine values are copied before any press, because release restores these
    /// copies. Engine values changed elsewhere after Start are lost on release.
    /// </summary>
    private void Start()
    {
        m_vehicle = GetComponent<VPVehicleController>();

        //Registramos los valores originales del vehiculo -> Torque y RPM -> Esto es el OK de la MAT320D
        normalTorque = m_vehicle.engine.idleRpmTorque;
        normalPeakTorque = m_vehicle.engine.peakRpmTorque;
        normalPeakRPM = m_vehicle.engine.peakRpm;
        normalMaxRPM = m_vehicle.engine.maxRpm;

        // Without an input service nothing subscribes and the engine keeps its original values.
        if (ObjectUtil.IsNotNull(inputService))
        {
            inputService.SubscribeButtonPressed(TurtleActive, (int)FixedButtons.ReductedGear);
            inputService.SubscribeButtonReleased(TurtleInactive, (int)FixedButtons.ReductedGear);
        }
    }    

    /// <summary>
    /// The turtle values last only while the button is held, since release restores the originals.
    /// </summary>
    private void TurtleActive(InputEventData obj)
    {       
        m_vehicle.engine.idleRpmTorque = turtleTorque;
        m_vehicle.engine.peakRpmTorque = turtlePeakTorque;
        m_vehicle.engine.peakRpm = turtlePeakRPM;
        m_vehicle.engine.maxRpm = turtleMaxRPM;
    }

    private void TurtleInactive(InputEventData obj)
    {        
        m_vehicle.engine.idleRpmTorque = normalTorque;
        m_vehicle.engine.peakRpmTorque = normalPeakTorque;
        m_vehicle.engine.peakRpm = normalPeakRPM;
        m_vehicle.engine.maxRpm = normalMaxRPM;
    }

    /// <summary>
    /// Must be called to drop the input subscriptions, as nothing here calls it on destroy. It
    /// throws if the input service was never injected.
    /// </summary>
    public void FinalizeInScene()
    {
        inputService.UnsubscribeButtonPressed(TurtleActive, (int)FixedButtons.ReductedGear);
        inputService.UnsubscribeButtonReleased(TurtleInactive, (int)FixedButtons.ReductedGear);
    }
}
