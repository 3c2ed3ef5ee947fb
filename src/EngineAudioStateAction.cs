/*
 * Plays engine audio from a PlayMaker state. On entering the state it starts the ignition event on
 * the vehicle model. Each frame after the vehicle is ready, it sends normalized speed and rpm to
 * the global audio parameters and starts or stops a reverse sound. Leaving the state stops every
 * event it holds. The engine, gearbox and static-info components are cached in OnServiceReady, on
 * top of what the base class caches.
 */
using HutongGames.PlayMaker;
using TellaDor.Services.Audio;
using UnityEngine;
using VehicleDynamics;
using Object = UnityEngine.Object;

public class EngineAudioStateAction : WwiseAudioStateActionBase
{
    public FsmString IgniteAudioId;
    public FsmString ReverseAudioId;
    public FsmInt ReverseGear;
    
    private IStaticInfo _staticInfo;
    private IGearbox _gearboxController;
    private IEngine _engine;
    private PlayingAudioId _ignitionPlayingAudio;
    private PlayingAudioId _enginePlayingAudio;
    private PlayingAudioId _backwardsPlayingAudio;

    public override void OnEnter()
    {
        // Starts ignition only when none is held; OnExit clears the reference so the next entry
        // plays it again.
        if (_ignitionPlayingAudio == null)
        {
            _ignitionPlayingAudio = _globalAudioService.PlayEvent(IgniteAudioId.Value, _model3D);
        }
    }
    public override void OnUpdate()
    {
        if(!_vehicleService.IsServiceReady)
        {
            return; 
        }
        // The absolute speed is used so that reversing counts as positive, and it is passed with a
        // source range of 0..MaxSpeed and a target range of 0..1.
        _globalAudioService.SetValue(AudioConstants.Parameters.Velocity, MathUtils.Scale(Mathf.Abs(_vehicle.VehicleRigidbody.SpeedInKilometersPerHour()), 0.0f, _staticInfo.MaxSpeed, 0.0f, 1.0f));
        _globalAudioService.SetValue(AudioConstants.Parameters.Rpm, MathUtils.Scale(_engine.Rpm(), 0.0f, _engine.MaxRpm, 0.0f, 1.0f));
        // Reverse means an automatic gearbox in R or a manual gearbox in a gear below zero.
        if (_gearboxController.IsAutomatic() && (_gearboxController.GetAutomaticMode() == GearboxAutomaticGear.R) || (_gearboxController.IsManual() && _gearboxController.Gear() < 0))
        {
            // Starts the reverse sound once; the reference is kept until StopEvent clears it after
            // reverse ends.
            if (ObjectUtil.IsNull(_backwardsPlayingAudio) && (ReverseAudioId != null))
            {
                _backwardsPlayingAudio = _globalAudioService.PlayEvent(ReverseAudioId.Value, _vehicleService.MainVehicle.Model3D);
            }
        }
        else
        {
            StopEvent(ref _backwardsPlayingAudio);
        }

    }

    protected override void OnServiceReady()
    {
        // The base call comes first so that _vehicle is set before the component lookups.
        base.OnServiceReady();
        _engine = _vehicle.GetInteriorComponent<IEngine>();
        _gearboxController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
        _staticInfo = _vehicle.GetInteriorComponent<IStaticInfo>();
    }
    public override void OnExit()
    {
        StopEvent(ref _backwardsPlayingAudio);
        StopEvent(ref _enginePlayingAudio);
        StopEvent(ref _ignitionPlayingAudio);
    }
}
