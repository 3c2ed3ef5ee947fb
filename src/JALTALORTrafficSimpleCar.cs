/*
 * Runs a traffic car on top of TSSimpleCar, handling its brake light, blinkers and dip headlights.
 * Update and FixedUpdate stay blocked until Initialize has run. At injection time a shared
 * MaterialPropertyBlock is created, the car subscribes to environment changes, and a brake-light
 * coroutine starts. Initialize then caches components, sets the centre of mass, hooks up AI turn
 * and ceiling events, and applies the current environment. Dip lights are on whenever the
 * environment flag or the under-ceiling flag is set. Every emissive effect is a float on the
 * chassis renderer's property block, set to 8 for on and 0 for off.
 */
using System.Collections.Generic;
using AORTA.WithSteeringWheel.JALTALOR_Traffic.Scripts.NavigationSystem;
using AORTA.WithSteeringWheel.JALTALOR_Traffic.Scripts.Perception;
using Perception;
using DigitalOpus.MB.Core;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using TS.TrafficSimulation;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

public class JALTALORTrafficSimpleCar : TSSimpleCar
{

    /// <summary>
    /// Holds the scene objects for one light function. When lights switch, the On list follows the
    /// new state, the Off list gets the opposite, and ShaderPropertyName names the float written on
    /// the chassis renderer.
    /// </summary>
    [System.Serializable]
    public class TrafficAILightsInfo
    {
        [SerializeField]
        List<Light> _lightsComponents = new List<Light>();
        [SerializeField]
        private List<GameObject> _lightGameObject = new List<GameObject>();
        [SerializeField]
        private List<GameObject> _lightGameObjectsOn = new List<GameObject>();
        [SerializeField]
        private List<GameObject> _lightGameObjectsOff = new List<GameObject>();
        [SerializeField]
        private string _shaderPropertyName;

        public List<Light> LightsComponents { get => _lightsComponents; set => _lightsComponents = value; }
        public List<GameObject> LightGameObject { get => _lightGameObject; set => _lightGameObject = value; }
        public List<GameObject> LightGameObjectsOn { get => _lightGameObjectsOn; set => _lightGameObjectsOn = value; }
        public List<GameObject> LightGameObjectsOff { get => _lightGameObjectsOff; set => _lightGameObjectsOff = value; }
        public string ShaderPropertyName { get => _shaderPropertyName; set => _shaderPropertyName = value; }
    }

    [SerializeField]
    private TrafficAILightsInfo _beamLights = new TrafficAILightsInfo();
    [SerializeField]
    private TrafficAILightsInfo _dipLights = new TrafficAILightsInfo();
    [SerializeField]
    private TrafficAILightsInfo _brakeLights = new TrafficAILightsInfo();
    [SerializeField]
    private TrafficAILightsInfo _antifogLights = new TrafficAILightsInfo();
    [SerializeField]
    private TrafficAILightsInfo _leftBlinkerLights = new TrafficAILightsInfo();
    [SerializeField]
    private TrafficAILightsInfo _rightBlinkerLights = new TrafficAILightsInfo();

    

    public TrafficAILightsInfo BeamLights { get => _beamLights; set => _beamLights = value; }
    public TrafficAILightsInfo DipLights { get => _dipLights; set => _dipLights = value; }
    public TrafficAILightsInfo BrakeLights { get => _brakeLights; set => _brakeLights = value; }
    public TrafficAILightsInfo AntifogLights { get => _antifogLights; set => _antifogLights = value; }
    public TrafficAILightsInfo LeftBlinkerLights { get => _leftBlinkerLights; set => _leftBlinkerLights = value; }
    public TrafficAILightsInfo RightBlinkerLights { get => _rightBlinkerLights; set => _rightBlinkerLights = value; }

    public JALTALORTrafficVehicleGraphicsDescriptor GraphicsDescriptor { get => _graphicsDescriptor; set => _graphicsDescriptor = value; }
    public JALTALORTrafficVehiclePhysicsDescriptor PhysicsDescriptor { get => _physicsDescriptor; set => _physicsDescriptor = value; }
    public bool InitializeOnStart { get => _initializeOnStart; set => _initializeOnStart = value; }

    [SerializeField]
    JALTALORTrafficVehicleGraphicsDescriptor _graphicsDescriptor;
    [SerializeField]
    JALTALORTrafficVehiclePhysicsDescriptor _physicsDescriptor;

    [Inject]
    private IEnvironmentService _environmentService;

    [Inject]
    private ICoroutineService _coroutineService;
    private bool _initialized = false;
    private bool _initializeOnStart = false;
    /// <summary>
    /// Weather values that force dip lights on in daytime; OnEnvConfiguration checks the current
    /// weather against this list.
    /// </summary>
    private List<EnvironmentParams.TWeather> _modifiersWithLights = new List<EnvironmentParams.TWeather>()
    {
        EnvironmentParams.TWeather.HAIL,
        EnvironmentParams.TWeather.RAINY,
        EnvironmentParams.TWeather.SNOW
    };

    /// <summary>
    /// A single block shared by the brake, blinker and dip-light writers. Each writer first reads
    /// the renderer's current block back, so values set by another writer are kept when it writes
    /// its own float.
    /// </summary>
    private MaterialPropertyBlock _block;
    public float OffsetVehicleToBack { get; set; }
    
    /// <summary>
    /// The car's state is the OR of these two flags: _isCeiling comes from the navigator,
    /// _mustEnabledLights from the environment. Either one alone keeps the dip lights on.
    /// </summary>
    private bool _isCeiling = false;
    private bool _mustEnabledLights = false;

    private LayerMask _layerMask;
    private TrafficPerceptionController perception;
    private JALTALORTrafficNavigator _trafficNavigator;


    /// <summary>
    /// Left empty so the base setup does not run on its own; setup happens only through Initialize.
    /// </summary>
    public override void Awake()
    {
    }

    public override void Start()
    {
    }

    protected override void Update()
    {
        // Until Initialize sets this flag, the base driving logic is skipped, so it never runs
        // with uncached components.
        if (_initialized == false)
            return;

        base.Update();
    }

    protected override void FixedUpdate()
    {
        if (_initialized == false)
            return;
            

        base.FixedUpdate();
    }

    /// <summary>
    /// Unsubscribes, then stops coroutines started both by Unity and by the coroutine service.
    /// After that, each light group has its lists cleared and its reference nulled, so the light
    /// groups can't be used after destruction.
    /// </summary>
    public void OnDestroy()
    {
        if (_environmentService != null)
        {
            _environmentService.OnEnvConfiguration -= OnEnvConfiguration;
        }

        // Stops Unity-started coroutines; the next line separately stops those registered with the
        // coroutine service, such as Co_BrakeLight and ActiveBlinker.
        StopAllCoroutines();
        _coroutineService.StopAllCoroutines(this);

        frontWheels = null;
        rearWheels = null;
        bodies = null;

        _beamLights.LightGameObject.Clear();
        _beamLights.LightGameObject = null;
        _beamLights.LightGameObjectsOff.Clear();
        _beamLights.LightGameObjectsOff = null;
        _beamLights.LightGameObjectsOn.Clear();
        _beamLights.LightGameObjectsOn = null;
        _beamLights.LightsComponents.Clear();
        _beamLights.LightsComponents = null;

        _beamLights = null;

        _dipLights.LightGameObject.Clear();
        _dipLights.LightGameObject = null;
        _dipLights.LightGameObjectsOff.Clear();
        _dipLights.LightGameObjectsOff = null;
        _dipLights.LightGameObjectsOn.Clear();
        _dipLights.LightGameObjectsOn = null;
        _dipLights.LightsComponents.Clear();
        _dipLights.LightsComponents = null;

        _dipLights = null;

        _brakeLights.LightGameObject.Clear();
        _brakeLights.LightGameObject = null;
        _brakeLights.LightGameObjectsOff.Clear();
        _brakeLights.LightGameObjectsOff = null;
        _brakeLights.LightGameObjectsOn.Clear();
        _brakeLights.LightGameObjectsOn = null;
        _brakeLights.LightsComponents.Clear();
        _brakeLights.LightsComponents = null;

        _brakeLights = null;

        _antifogLights.LightGameObject.Clear();
        _antifogLights.LightGameObject = null;
        _antifogLights.LightGameObjectsOff.Clear();
        _antifogLights.LightGameObjectsOff = null;
        _antifogLights.LightGameObjectsOn.Clear();
        _antifogLights.LightGameObjectsOn = null;
        _antifogLights.LightsComponents.Clear();
        _antifogLights.LightsComponents = null;

        _antifogLights = null;


        _leftBlinkerLights.LightGameObject.Clear();
        _leftBlinkerLights.LightGameObject = null;
        _leftBlinkerLights.LightGameObjectsOff.Clear();
        _leftBlinkerLights.LightGameObjectsOff = null;
        _leftBlinkerLights.LightGameObjectsOn.Clear();
        _leftBlinkerLights.LightGameObjectsOn = null;
        _leftBlinkerLights.LightsComponents.Clear();
        _leftBlinkerLights.LightsComponents = null;
        _leftBlinkerLights = null;


        _rightBlinkerLights.LightGameObject.Clear();
        _rightBlinkerLights.LightGameObject = null;
        _rightBlinkerLights.LightGameObjectsOff.Clear();
        _rightBlinkerLights.LightGameObjectsOff = null;
        _rightBlinkerLights.LightGameObjectsOn.Clear();
        _rightBlinkerLights.LightGameObjectsOn = null;
        _rightBlinkerLights.LightsComponents.Clear();
        _rightBlinkerLights.LightsComponents = null;
        _rightBlinkerLights = null;

        // Only set in Initialize, so this is null when the car was destroyed without being
        // initialized.
        if(_trafficNavigator != null)
            _trafficNavigator.UnderCeiling -= PerceptionOnOnCeilingChanged;
    }

    /// <summary>
    /// Only detaches the environment handler; the lights keep whatever state they last had.
    /// </summary>
    public void NoEnviromentEvent()
    {
        if(_environmentService != null)
            _environmentService.OnEnvConfiguration -= OnEnvConfiguration;
    }

    float acceleration;
    /// <summary>
    /// Only records the value; Co_BrakeLight reads it every tick, so the lamp follows with a delay
    /// rather than on each call.
    /// </summary>
    public override void BrakeLight(float myAccel)
    {
        acceleration = myAccel;
    }

    /// <summary>
    /// Every 0.1 s it adds to a timer while acceleration is at most 3, and any tick above 3 resets
    /// the timer to zero. Once the timer reaches 0.8 s (about eight low ticks in a row) the brake
    /// property is set to 8; otherwise it is 0. For example, readings of 2 lasting one second light
    /// the lamp, but one reading of 4 turns it off at once. The loop never ends by itself; it ends
    /// when the coroutines are stopped in OnDestroy.
    /// </summary>
    IEnumerator<float> Co_BrakeLight()
    {
        var time = 0f;
        while (true)
        {
            yield return CoroutineUtils.WaitForSeconds(0.1f);


            if (acceleration <= 3)
            {
                time += 0.1f;
            }
            else
            {
              time = 0;
            }

            if (time >= 0.8f)
            {
               
                if (_block != null)
                {
                    GraphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
                    _block.SetFloat(_brakeLights.ShaderPropertyName, 8f);
                    GraphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
                }
            }
            else
            {
                if (_block != null)
                {
                    GraphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
                    _block.SetFloat(_brakeLights.ShaderPropertyName, 0f);
                    GraphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
                }
            }
        }
    }

    /// <summary>
    /// Must be called from outside, since Awake and Start do nothing. It sets _initialized last, so
    /// Update and FixedUpdate only start once everything above is in place.
    /// </summary>
    public void Initialize()
    {
        /******** Layers ********/
        _layerMask = 1 << LayerMask.NameToLayer("P_Obstacle");

        myTransform = base.transform;
        body = base.GetComponent<Rigidbody>();
        bodies = base.GetComponentsInChildren<Rigidbody>();
        trafficAI = base.GetComponent<TSTrafficAI>();
        _trafficNavigator = base.GetComponent<JALTALORTrafficNavigator>();
        audioSource = base.GetComponent<AudioSource>();
        // Without an AudioSource, engine audio is switched off instead of failing later.
        if (audioSource == null)
        {
            engineAudioEnabled = false;
        }
        if (trafficAI != null)
        {
            trafficAI.OnUpdateAI += OnAIUpdate;
            trafficAI.UpdateCarSpeed += this.UpdateCarSpeed;
            trafficAI.OnTurnLeft += this.OnTurnLeft;
            trafficAI.OnTurnRight += this.OnTurnRight;
        }
        if (turnLeftLight != null)
        {
            turnLeftLight.SetActive(false);
        }
        if (turnRightLight != null)
        {
            turnRightLight.SetActive(false);
        }

        if (brakeLightsShader == null)
        {
            brakeLightsShader = Shader.Find("Car/LightsEmmissive");
        }
        // In this mode each wheel's transform is kept for visuals, the wheel component itself is
        // disabled, and every body's centre of mass is pushed down to y = -2. The first body takes
        // x and z from CoM when CoM exists.
        if (superSimplePhysics)
        {
            int i;
            this.frontWheels = new Transform[this.FrontWheels.Length];
            this.rearWheels = new Transform[this.BackWheels.Length];
            for (i = 0; i < this.FrontWheels.Length; i++)
            {
                this.frontWheels[i] = this.FrontWheels[i].transform;
                this.FrontWheels[i].enabled = false;
            }
            for (i = 0; i < this.BackWheels.Length; i++)
            {
                this.rearWheels[i] = this.BackWheels[i].transform;
                this.BackWheels[i].enabled = false;
            }
            for (i = 0; i < this.bodies.Length; i++)
            {
                if ((this.CoM != null) && (i == 0))
                {
                    this.bodies[i].centerOfMass = new Vector3(this.CoM.localPosition.x, -2f, this.CoM.localPosition.z);
                }
                else
                {
                    this.bodies[i].centerOfMass = new Vector3(this.bodies[i].centerOfMass.x, -2f, this.bodies[i].centerOfMass.z);
                }
            }
        }
        else if (CoM != null)
        {

            // Only body 0 is given CoM, scaled per axis by the local scale, e.g. CoM (0, 0.5, 1)
            // with scale (2, 2, 2) becomes (0, 1, 2). The main body gets the same value.
            for (int i = 0; i < bodies.Length; i++)
            {
                if (i == 0)
                    bodies[i].centerOfMass = new Vector3(CoM.localPosition.x * transform.localScale.x, CoM.localPosition.y * transform.localScale.y, CoM.localPosition.z * transform.localScale.z);
            }
            body.centerOfMass = new Vector3(CoM.localPosition.x * transform.localScale.x, CoM.localPosition.y * transform.localScale.y, CoM.localPosition.z * transform.localScale.z);
        }

        if (!superSimplePhysics && CoM != null)
        {
            for (int i = 0; i < bodies.Length; i++)
            {
                if (i == 0)
                    bodies[i].centerOfMass = new Vector3(CoM.localPosition.x * transform.localScale.x, CoM.localPosition.y * transform.localScale.y, CoM.localPosition.z * transform.localScale.z);
            }

            body.centerOfMass = new Vector3(CoM.localPosition.x * transform.localScale.x, CoM.localPosition.y * transform.localScale.y, CoM.localPosition.z * transform.localScale.z);
        }


        // If the service is already configured, the current config is applied now; later changes
        // arrive through the subscription made at injection.
        if (ObjectUtil.IsNotNull(_environmentService) && _environmentService.IsServiceReady)
        {
            OnEnvConfiguration(_environmentService.EnvironmentConfig);
        }

        if(ObjectUtil.IsNotNull(_trafficNavigator))
        {
            _trafficNavigator.UnderCeiling += PerceptionOnOnCeilingChanged;
        }

        _initialized = true;
    }

    /// <summary>
    /// Called by the navigator's UnderCeiling event. It merges the ceiling state with the
    /// environment flag, so leaving a ceiling at night keeps the lights on.
    /// </summary>
    private void PerceptionOnOnCeilingChanged(bool value)
    {
        _isCeiling = value;

        EnableDipLights(_isCeiling || _mustEnabledLights);
    }

    /// <summary>
    /// Flips the chosen blinker property between 8 and 0 once per interval for as long as the
    /// shared blinking flag stays true. When a turn handler clears the flag, the loop exits after
    /// its current wait and writes 0, leaving the blinker dark.
    /// </summary>
    IEnumerator<float> ActiveBlinker(bool leftblinker,float blinkingTiming)
    {
        GraphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
        blinking = true;
        string shaderpropertyname = leftblinker ? _leftBlinkerLights.ShaderPropertyName : _rightBlinkerLights.ShaderPropertyName;

        while (blinking)
        {
            GraphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
            // Mathf.Approximately compares against 8, so the first toggle after an off state gives
            // 8, and from 8 it goes back to 0.
            _block.SetFloat(shaderpropertyname, Mathf.Approximately(_block.GetFloat(shaderpropertyname), 8) ? 0 : 8);

            if (GraphicsDescriptor.ChasisRenderer != null)
            {
                GraphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
            }

            yield return CoroutineUtils.WaitForSeconds(blinkingTiming);
        }

        GraphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
        _block.SetFloat(shaderpropertyname, 0);

        if (GraphicsDescriptor.ChasisRenderer != null)
        {
            GraphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
            _block.SetFloat(shaderpropertyname, 0);
            GraphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
        }
    }

    /// <summary>
    /// Sets every object in the dip group to the requested state, with the Off list set inversely,
    /// and writes 8 or 0 to the dip shader property. The shader write is skipped until the block
    /// exists.
    /// </summary>
    private void EnableDipLights(bool enabled)
    {
        for (var i = 0; i < _dipLights.LightGameObjectsOn.Count; i++)
        {
            _dipLights.LightGameObjectsOn[i].SetActive(enabled);
        }

        for (var i = 0; i < _dipLights.LightGameObjectsOff.Count; i++)
        {
            _dipLights.LightGameObjectsOff[i].SetActive(!enabled);
        }

        for (var i = 0; i < _dipLights.LightsComponents.Count; i++)
        {
            _dipLights.LightsComponents[i].gameObject.SetActive(enabled);
        }

        for (var i = 0; i < _dipLights.LightGameObject.Count; i++)
        {
            _dipLights.LightGameObject[i].SetActive(enabled);
        }

        if (_block != null)
        {
            GraphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
            _block.SetFloat(_dipLights.ShaderPropertyName, enabled ? 8 : 0);
            GraphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
        }
    }

    /// <summary>
    /// Zenject calls this after it fills the injected fields. The brake coroutine and the
    /// environment subscription therefore start here, before Initialize, and Co_BrakeLight can
    /// already update the renderer.
    /// </summary>
    [Inject]
    void InitializePostInject()
    {
        _block = new MaterialPropertyBlock();
        _environmentService.OnEnvConfiguration += OnEnvConfiguration;

        _coroutineService.StartCoroutine(this, Co_BrakeLight());
    }

    /// <summary>
    /// Sets the environment flag first and returns as soon as one reason to light up is found, in
    /// this order: not daytime, an applied fog modifier (read from the service's current config),
    /// then the listed weather. Only when none match is the flag cleared. Even then the lights go
    /// off only if the car isn't under a ceiling.
    /// </summary>
    private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
    {
        _mustEnabledLights = true;

        if (environmentConfiguration.CurrentDaytime != EnvironmentParams.TDaytime.DAY)
        {
            EnableDipLights(true);

            return;
        }

        for (var i = 0; i < _environmentService.EnvironmentConfig.ModifiersApplied.Count; i++)
        {
            if (_environmentService.EnvironmentConfig.ModifiersApplied[i].ModifierType == EnvironmentParams.TModifiers.FOG)
            {
                EnableDipLights(true);

                return;
            }
        }

        if (_modifiersWithLights.Contains(environmentConfiguration.CurrentWeather))
        {
            EnableDipLights(true);
            return;
        }

        _mustEnabledLights = false;

        if(_isCeiling == false)
            EnableDipLights(false);
    }
    /// <summary>
    /// While turning it starts a right-blinker coroutine with a 0.5 s interval and sets the
    /// animator's TurningCoef to 1. When the turn ends it clears the blinking flag and sets the
    /// coefficient back to 0.
    /// </summary>
    protected override void OnTurnRight(bool isTurning)
    {
        var vehicleAnimator = GraphicsDescriptor.VehicleAnimator;
        if (isTurning)
        {
            _coroutineService.StartCoroutine(this, ActiveBlinker(false, 0.5f));
            if (vehicleAnimator != null)
            {
                vehicleAnimator.SetFloat("TurningCoef", 1f);
            }
        }
        else
        {
            blinking = false;
            if (vehicleAnimator != null)
            {
                vehicleAnimator.SetFloat("TurningCoef", 0f);
            }
        }
    }

    /// <summary>
    /// Same as the right-turn handler, but with the left blinker and a TurningCoef of -1. Here the
    /// coroutine only starts when the coroutine service is present.
    /// </summary>
    protected override void OnTurnLeft(bool isTurning)
    {
        var vehicleAnimator = GraphicsDescriptor.VehicleAnimator;
        if (isTurning)
        {
            if(_coroutineService != null)
                _coroutineService.StartCoroutine(this, ActiveBlinker(true,0.5f));

            if (vehicleAnimator != null)
            {
                vehicleAnimator.SetFloat("TurningCoef", -1f);
            }
        }
        else
        {
            blinking = false;
            if (vehicleAnimator != null)
            {
                vehicleAnimator.SetFloat("TurningCoef", 0f);
            }
        }
    }

    /// <summary>
    /// Before initialization this does nothing, not even the base OnEnable. After it, the blinker
    /// values are reset before perception and the base are re-enabled.
    /// </summary>
    protected override void OnEnable()
    {
        if (_initialized)
        {
            ResetBlinkersAndLights();

            if (perception != null)
            {
                perception.OnEnable();
            }
            base.OnEnable();
        }
    }


    
    /// <summary>
    /// Writes 0 for both blinker properties into the shared block only, creating the block if
    /// needed. It does not push the block to the renderer.
    /// </summary>
    private void ResetBlinkersAndLights()
    {
        if (ObjectUtil.IsNull(_block))
        {
            _block = new MaterialPropertyBlock();
        }

        _block.SetFloat(_leftBlinkerLights.ShaderPropertyName, 0);
        _block.SetFloat(_rightBlinkerLights.ShaderPropertyName, 0);
    }
}
