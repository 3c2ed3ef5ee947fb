/*
 * Drives snow deformation on the scene's deformable surfaces for a snowplow vehicle and keeps the
 * simulator and instructor (PI) sides in step over the network. Inject stores the services, loads
 * the snow bundle and registers message handlers according to the mode. The orchestrator later
 * calls InitializeInScene, which finds the snowplow descriptor, spawns the blade cleaners and
 * particles, and flattens the surfaces to the chosen snow thickness. A thickness change can come
 * from input buttons, network messages or the exercise parameters; most paths reset modified
 * surfaces, reflatten every tracked surface and raise OnEnvEvent. Surfaces entering or leaving
 * culling reload or save their deformation textures, and FinalizeInScene undoes the subscriptions
 * and restores the original meshes.
 */
using TellaDor.Models;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Orchestrator;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;
using Legacy.Culling;
using TellaDor.SimulatorModes;
using System.Collections.Generic;
using System;

namespace TellaDor.Services.EnvironmentService
{
	using Network;

	/// <summary>
	/// DeformableSurfaceEnvironment 
	/// </summary>
	public class DeformableSurfaceEnvironment : EnvironmentEvent, IDeformableSurfaceEnvironment, IInitializeInScene, IFinalizeInScene
	{
		[SerializeField] private SnowModifier _snowModifier;

		/// <summary>
		/// Button identifiers passed to the input service, one per thickness handler.
		/// FinalizeInScene uses the same ids to unsubscribe.
		/// </summary>
		private int _thicknessSnow0Input = 226;
		private int _thicknessSnow15Input = 227;
		private int _thicknessSnow30Input = 228;
		private int _thicknessSnow40Input = 229;

		/// <summary>
		/// Offset-map values for the four thickness modes, filled by InitializeValueThickness.
		/// Callers index it by casting a ThicknessSnowMode to int, so that cast must give 0 to 3.
		/// </summary>
		private float[] _thicknessSnow = new float[4];

		private IContextService _contextService;
		private IBundleService _bundleService;
		private IInputService _inputService;
		private IGameObjectCreationService _gameObjectCreationService;
		private IEnvironmentService _envService;
		private INetworkMessageService _netMessage;
		private ICoroutineService _coroutineService;
		private IVehicleService _vehicleService;
		private CullingManager _cullingManager;
		private ISimulatorModes _simulatorModes;
		private SnowPlowDescriptor _spd;

		//Asset Bundle name to be loaded for this service (prefabs, materials, shaders, etc...)
		private const string BundleName = "xx_xx_smp/snowcommon";      // Bundle with environment configuration data

		// Variable that controls how thick the snow is,this could be control by gui in the future
		private const float ThicknessSnow0 = 0f;              //!< Thickness to apply without snow.
		private const float ThicknessSnow15 = 0.15f;          //!< Thickness to apply with 0.15 meters of snow.
		private const float ThicknessSnow30 = 0.30f;          //!< Thickness to apply with 0.3 meters of snow.
		private const float ThicknessSnow40 = 0.40f;          //!< Thickness to apply with 0.4 meters of snow.

		// Factor to apply to the thickness of snow values when you detect a crushing collision,Snowplow thickness out of snow
		public const float _factorThickness = .7f;

		/// <summary>
		/// Runs the flattening coroutines, holds the list of surfaces modified in this run and
		/// answers collision offset lookups. It is created in InitializeInScene.
		/// </summary>
		private DeformableSurfaceController _deformableSurfaceController;

		/// <summary>
		/// Saves and reloads per-surface deformation textures by surface name. On the instructor
		/// side it also reports arriving files through OnFilesInPI.
		/// </summary>
		private TextureManager _textureManager;

		private SnowParticleHandler _snowParticleHandler;

		/// <summary>
		/// Surfaces currently reported by the culling manager. Every bulk reflatten and the
		/// instructor file lookup walk this list.
		/// </summary>
		private List<DeformableSurface> _deformableSurfaces;

		/// <summary>
		/// Handler ids kept so FinalizeInScene can unregister them. The last two are assigned only
		/// in instructor mode.
		/// </summary>
		private NetworkMessageID netMessageId0;
		private NetworkMessageID netMessageId1;
		private NetworkMessageID netMessageId2;

		/// <summary>
		/// Cleaner objects spawned for each blade, collected by OnNetSpawn.
		/// </summary>
		private List<GameObject> _cleanersGO = new List<GameObject>();
		/// <summary>
		/// Event for the onEvent function to invoke outside his class it will Invoke updateManager events when some value was modified in environment   
		/// </summary>
		public override event EnvironmentEventDelegate OnEnvEvent;
		/// <summary>
		/// Event for the camera of snowPlow, it only is instance in RemoteMotor
		/// </summary>
		public event Action OnDSReady;
		/// <summary>
		/// Camera created by InitAdditionalCamera in instructor mode. That mode creates a camera
		/// under each of two vehicles, so the property ends up holding the second one.
		/// </summary>
		public Camera AdditionalCamera { get; private set; }

		/// <summary>
		/// Variable that specifies whether the system should create interaccion with snow, for redirect the particles and check the HeightOfSnow
		/// </summary>
		private bool _enableDeformation;
		/// <summary>
		/// True only while a non-zero thickness is in effect, as set by the button handlers,
		/// network messages or the exercise parameter.
		/// </summary>
		public bool EnableDeformation 
		{
			get	{ return _enableDeformation; }
		}

		private ThicknessSnowMode _thicknessSnowDefault;
		public ThicknessSnowMode ThicknessSnowDefault
		{
			get { return _thicknessSnowDefault; }
		}

		/// <summary>
		/// Weather in which OnThicknessSnow refuses to change thickness and reports an environment
		/// error instead.
		/// </summary>
		private List<EnvironmentParams.TWeather> _weatherNotAllowed = new List<EnvironmentParams.TWeather>() { EnvironmentParams.TWeather.ICY };
		private List<EnvironmentParams.TModifier> _modifiersNotAllowed = new List<EnvironmentParams.TModifier>() { EnvironmentParams.TModifier.AQUAPLANING, EnvironmentParams.TModifier.DEGRADEDASPHALT, EnvironmentParams.TModifier.OIL };

		/// <summary>
		/// If the bundle service is already ready, the bundle loads at once and OnBundleReady gets
		/// null, which tells it there is no subscription to remove. Every mode registers the
		/// deformable surface broadcast and its client handler. Simulation mode also answers
		/// initial status requests. Instructor mode registers the status and default thickness
		/// handlers before sending the request, so the reply cannot arrive without a handler.
		/// </summary>
		[Inject]
		private void Inject(IOrchestrator o, IContextService ct, IBundleService b, IGameObjectCreationService s, IEnvironmentService e, IInputService i, INetworkMessageService nm, CullingManager cm, IVehicleService vs, ICoroutineService c, ISimulatorModes simulatorModes)
		{
			_contextService = ct;
			_inputService = i;
			_bundleService = b;
			_gameObjectCreationService = s;
			_envService = e;
			_netMessage = nm;
			_cullingManager = cm;
			_vehicleService = vs;
			_coroutineService = c;
			_simulatorModes = simulatorModes;

			SubscribeToFlow(o);

			if (_bundleService.IsServiceReady)
			{
				OnBundleReady(null);
			}
			else
			{
				_bundleService.OnServiceReady += OnBundleReady;
			}
			
			//In the simulator
			_netMessage.RegisterServerBroadcastOthers<DeformableSurfaceMessage>(NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE);

			netMessageId0 = _netMessage.RegisterClientMessageHandler<DeformableSurfaceMessage>(NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE, onEvent);

			if (_simulatorModes.IsSimulationMode())
			{
				_netMessage.RegisterServerMessageHandler(NetMessageType.DEFORMABLESURFACE_INITIALSTATUS_REQUEST, OnRequest);
			}
			// Initialization status request
			else if (_simulatorModes.IsInstructorMode())
			{
				netMessageId1 = _netMessage.RegisterClientMessageHandler<DefSurfInitialStatusMessage>(NetMessageType.DEFORMABLESURFACE_INITIALSTATUS, OnDeformableSurfaceInitialStatus);
				netMessageId2 = _netMessage.RegisterClientMessageHandler<IntNetMessage>(NetMessageType.DEFORMABLESURFACE_THICKNESS_DEFAULT, OnInitializeThicknessDefault);

				// Here an empty request is send to the simulator
				// in order to get the initial position of the 
				// snowplow in PI
				_netMessage.ClientSendMessageToServer(NetMessageType.DEFORMABLESURFACE_INITIALSTATUS_REQUEST);
			}


		}
		
		/// <summary>
		/// Registers for both scene phases, so the orchestrator calls InitializeInScene and
		/// FinalizeInScene.
		/// </summary>
		public void SubscribeToFlow(IOrchestrator orchestrator)
		{
			orchestrator.SubscribeInitializeInScene(this);
			orchestrator.SubscribeFinalizeInScene(this);
		}
		/// <summary>
		/// Load particle bundle and Get the full route to the cameras of simulator and to the particles
		/// </summary>
		/// <param name="service"></param>
		private void OnBundleReady(IService service)
		{
			// A non-null service means the call came from the ready event, so the one-shot
			// subscription is removed.
			if (ObjectUtil.IsNotNull(service))
			{
				_bundleService.OnServiceReady -= OnBundleReady;
			}

			_bundleService.LoadAllAssetsFromBundle(BundleName, OnBundleLoaded);			
		}
		private void OnBundleLoaded(UnityEngine.Object[] objects)
		{

		}
		/// <summary>
		/// Order matters here. The descriptor must be found first because the vehicle systems and
		/// the controller read from it. The thickness table must be filled before any flatten. The
		/// particle handler must exist before particle spawn callbacks add to it. The surface list
		/// is taken from the culling manager before InitializeDeformableSurfaces flattens it, and
		/// OnDSReady fires last.
		/// </summary>
		public void InitializeInScene()
		{
			GetSnowPlowDescriptor();

			InitializeValueThickness();

			// Particles manager
			if (_simulatorModes.IsSimulationMode())
			{
				_snowParticleHandler = new SnowParticleHandler(_vehicleService, _coroutineService, _envService);
			}

			InitializeSystemsInVehicle();			

			_inputService.SubscribeButtonPressed(OnThicknessSnow0, _thicknessSnow0Input);
			_inputService.SubscribeButtonPressed(OnThicknessSnow15, _thicknessSnow15Input);
			_inputService.SubscribeButtonPressed(OnThicknessSnow30, _thicknessSnow30Input);
			_inputService.SubscribeButtonPressed(OnThicknessSnow40, _thicknessSnow40Input);	
			
			_envService.OnEnvConfiguration += OnEnvConfiguration;
			_cullingManager.OnDeformableSurfaceSpawn += OnDeformableSurfaceSpawn;
			_cullingManager.OnDeformableSurfaceDestroy += OnDeformableSurfaceDestroy;

			_deformableSurfaceController = new DeformableSurfaceController(_coroutineService, _spd.surfaceCastPosition);

			string scenarioName;
			// If SCENARIO is missing, TryGetValue leaves scenarioName null and it is passed on as
			// null.
			_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scenarioName);
			_textureManager = new TextureManager(_coroutineService, scenarioName);

			if (_simulatorModes.IsInstructorMode())
			{
				_textureManager.OnFilesInPI += OnFilesInPI;
			}

			_deformableSurfaceController.InitEnabledDeformableSurfaces();
			CurrentDeformableSurfaces();
			InitializeDeformableSurfaces();

			OnEnvConfiguration(_envService.EnvironmentConfig);

			if (ObjectUtil.IsNotNull(OnDSReady))
				OnDSReady.Invoke();
		}

		/// <summary>
		/// Chooses where the descriptor lives for each mode. In replay mode SetReplayVehicle must
		/// have been called first; in any other mode _spd stays unset.
		/// </summary>
		private void GetSnowPlowDescriptor()
		{
			if (_simulatorModes.IsSimulationMode())
			{
				_spd = _vehicleService.MainVehicle.GetComponentInVehicle<SnowPlowDescriptor>();
			}
			else if (_simulatorModes.IsInstructorMode())
			{
				_spd = _vehicleService.RemoteMotorVehicle.GetComponentInGraphicVehicle<SnowPlowDescriptor>();
			}
			else if(_simulatorModes.IsReplayMode())
			{
				_spd = _replayVehicle.GetComponent<SnowPlowDescriptor>();
			}
		}

		private void InitializeValueThickness()
		{
			// Conversion of thickness in meters to thickness in scale number from 0 to 1
			// Meters to 0 - 1:
			//	0.15 meters =>  150 / 7 = 21.428 cm  => 0.21428
			//	0.30 meters =>  300 / 7 = 42.857 cm  => 0.42857  
			//	0.40 meters =>  400 / 7 = 57.143 cm  => 0.57142 
			_thicknessSnow[0] = 0;
			// SimulateValueToReal multiplies by the same factor, so a map value of 0.4286 reads
			// back as 0.30 m.
			_thicknessSnow[1] = ThicknessSnow15 / _factorThickness;
			_thicknessSnow[2] = ThicknessSnow30 / _factorThickness;
			_thicknessSnow[3] = ThicknessSnow40 / _factorThickness;
		}

		/// <summary>
		/// Instructor mode only adds a camera under each vehicle model. Other modes network-spawn
		/// each snowplow object's cleaners, and simulation mode also spawns its blade particle
		/// system, with callbacks that attach them to that object's bones.
		/// </summary>
		private void InitializeSystemsInVehicle()
		{
			if (_simulatorModes.IsInstructorMode())
			{
				InitAdditionalCamera(_vehicleService.MainVehicle.Model3D.transform);
				InitAdditionalCamera(_vehicleService.RemoteMotorVehicle.GraphicVehicle.transform);
			}
			else
			{
				foreach (var snowPlowObject in _spd.snowPlowObjects)
				{
					_gameObjectCreationService.NetCreate(snowPlowObject._cleaners, (GameObject go) => { OnNetSpawn(go, snowPlowObject._bones); });

					if (_simulatorModes.IsSimulationMode())
					{
						_gameObjectCreationService.NetCreate(snowPlowObject._particleSystem.particleSystemGO, (GameObject go) => { OnNetParticleSpawn(go, snowPlowObject._bones, snowPlowObject._particleSystem.bladePosition); });
					}
				}

			}
		}

		/// <summary>
		/// Pins the spawned particle object to the bone with zero local offset and rotation, then
		/// hands it to the particle handler with its blade position.
		/// </summary>
		private void OnNetParticleSpawn(GameObject gameObject, Transform parent, BladeParticleSystem.BladePosition bladePosition)
		{
			gameObject.transform.SetParent(parent);
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;

			_snowParticleHandler.AddParticleSystem(gameObject, bladePosition);
		}

		private void OnNetSpawn(GameObject gameObject, Transform parent)
		{
			gameObject.transform.SetParent(parent);
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;

			// In replay mode the vehicle sync component on the cleaner is switched off.
			if (_simulatorModes.IsReplayMode())
			{
				gameObject.GetComponent<AttachToSnowPlowVehicleSync>().enabled = false;
			}

			_cleanersGO.Add(gameObject);

			// Every spawned cleaner sends the current state both locally and to the server, so
			// this runs once per cleaner.
			SendEnvEvent();
		}
		private void CurrentDeformableSurfaces()
		{
			_deformableSurfaces = _cullingManager.CurrentDeformableSurfaces();
		}

		/// <summary>
		/// Only the simulator reads SNOW_THICKNESS. Without that parameter, no flatten or event
		/// happens here.
		/// </summary>
		private void InitializeDeformableSurfaces()
		{
			// If the snow height has already been defined in the PI or SOS, it is applied to all available surfaces (snow).
			string snowThickness;
			if (_simulatorModes.IsSimulationMode()) 
			{
				if (_contextService.OriginalExerciseParameteres.TryGetValue("SNOW_THICKNESS", out snowThickness))
				{
					// GetThicknessModeDefault also sets _enableDeformation. The flatten then runs
					// as a coroutine over every current surface.
					_thicknessSnowDefault = GetThicknessModeDefault(snowThickness);
					_coroutineService.StartCoroutine(this, _deformableSurfaceController.FlattenOffsetMap(_thicknessSnow[(int)ThicknessSnowDefault], _deformableSurfaces));
					SendEnvEvent();
				}
			}
		}

		/// <summary>
		/// Unregisters the handlers and input, restores each tracked surface's mesh before the list
		/// is cleared, then releases the texture manager and the controller. The weather list is
		/// set to null here, so OnThicknessSnow must not run after this.
		/// </summary>
		public void FinalizeInScene()
		{
			_netMessage.UnRegisterClientMessageHandler(netMessageId0);

			_netMessage.UnRegisterClientMessageHandler(netMessageId1);

			_netMessage.UnRegisterClientMessageHandler(netMessageId2);

			RestoreDeformables();

			_inputService.UnsubscribeButtonPressed(OnThicknessSnow0, _thicknessSnow0Input);
			_inputService.UnsubscribeButtonPressed(OnThicknessSnow15, _thicknessSnow15Input);
			_inputService.UnsubscribeButtonPressed(OnThicknessSnow30, _thicknessSnow30Input);
			_inputService.UnsubscribeButtonPressed(OnThicknessSnow40, _thicknessSnow40Input);

			_envService.OnEnvConfiguration -= OnEnvConfiguration;


			_cullingManager.OnDeformableSurfaceSpawn -= OnDeformableSurfaceSpawn;
			_cullingManager.OnDeformableSurfaceDestroy -= OnDeformableSurfaceDestroy;

			if (_simulatorModes.IsInstructorMode())
			{
				_textureManager.OnFilesInPI -= OnFilesInPI;
			}

			_deformableSurfaces.Clear();
			_deformableSurfaces = null;

			_weatherNotAllowed.Clear();
			_weatherNotAllowed = null;

			_modifiersNotAllowed.Clear();
			_modifiersNotAllowed = null;

			if (ObjectUtil.IsNotNull(_snowParticleHandler))
			{
				_snowParticleHandler.Clear();
			}
			_cleanersGO.Clear();
			_cleanersGO = null;

			_textureManager.Release();
			_deformableSurfaceController.Release();
		}

		private void RestoreDeformables()
		{
			foreach (var ds in _deformableSurfaces)
			{
				ds.Restore();
			}			
		}

		private void OnThicknessSnow0(InputEventData obj)
		{
			OnThicknessSnow(false, ThicknessSnowMode.Snow0);			
		}

		private void OnThicknessSnow15(InputEventData obj)
		{
			OnThicknessSnow(true, ThicknessSnowMode.Snow15);			
		}

		private void OnThicknessSnow30(InputEventData obj)
		{
			OnThicknessSnow(true, ThicknessSnowMode.Snow30);			
		}

		private void OnThicknessSnow40(InputEventData obj)
		{
			OnThicknessSnow(true, ThicknessSnowMode.Snow40);			
		}


		/// <summary>
		/// Shared by the four button handlers. When the current weather is not allowed, it sends an
		/// error and changes nothing. Otherwise it stores the mode, clears the modified list and
		/// removes saved texture files so stale deformations cannot reload. It then reflattens all
		/// tracked surfaces and publishes the state locally and to the server.
		/// </summary>
		public void OnThicknessSnow(bool enable, ThicknessSnowMode thickness)
		{

			if (_weatherNotAllowed.Contains(_envService.EnvironmentConfig.CurrentWeather))
			{
				_netMessage.ClientSendErrorMessage(NetError.ENVIRONMENT);
				return;
			}

			_enableDeformation = enable;
			_thicknessSnowDefault = thickness;

			_deformableSurfaceController.ModifiedCurrentSurfaces.Clear();

			_textureManager.RemoveFiles();

			_coroutineService.StartCoroutine(this, _deformableSurfaceController.FlattenOffsetMap(_thicknessSnow[(int)ThicknessSnowDefault], _deformableSurfaces));

			SendEnvEvent();        			
		}

		private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
		{

		}

		/// <summary>
		/// A surface coming into view is restored first. If a saved texture is listed under its
		/// name, that texture is reloaded; otherwise the surface is flattened to the current
		/// thickness with deformation turned off.
		/// </summary>
		private void OnDeformableSurfaceSpawn(DeformableSurface deformableSurface)
		{
			deformableSurface.Init(_deformableSurfaces);
			deformableSurface.Restore();

			if (_textureManager.LoadedTexturesFiles.Contains(deformableSurface.name))
			{
                _textureManager.LoadTexture(deformableSurface);
            }
			else
			{
				FlattenOffsetMap(deformableSurface);
				deformableSurface.DeformEnabled = false;
			}
		}

		private void OnDeformableSurfaceDestroy(DeformableSurface deformableSurface)
		{
			//Case the surface haven't modified yet
			if (!_deformableSurfaceController.ModifiedCurrentSurfaces.Contains(deformableSurface))
			{
				return;
			}

			_textureManager.SaveTexture(deformableSurface);
			_deformableSurfaceController.RemoveSurfaceInList(deformableSurface);			
		}

		private void FlattenOffsetMap(DeformableSurface ds)
		{
			_coroutineService.StartCoroutine(this, _deformableSurfaceController.FlattenOffsetMap(_thicknessSnow[(int)ThicknessSnowDefault], ds));
		}

		/// <summary>
		/// Reads the offset from the controller in map units and converts it to meters, for example
		/// 0.4286 * 0.7 ≈ 0.30.
		/// </summary>
		public float GetCollisionOffset(Vector3 point)
		{
			float simulatedValue = _deformableSurfaceController.GetCollisionOffset(point);
			return SimulateValueToReal(simulatedValue);
		}

		private GameObject _replayVehicle;

		public void SetReplayVehicle(GameObject replayVehicle)
		{
			_replayVehicle = replayVehicle;
		}

		private float SimulateValueToReal(float simulatedValue)
		{
			return simulatedValue *= _factorThickness;
		}

		/// <summary>
		/// Matches these exact strings only, so "0.3" or "0.15 " falls to the default, which is
		/// Snow0 with deformation off.
		/// </summary>
		private ThicknessSnowMode GetThicknessModeDefault(string snowThickness)
		{
			switch (snowThickness)
			{
				case "0.0":
					_enableDeformation = false;
					return ThicknessSnowMode.Snow0;
				case "0.15":
					_enableDeformation = true;
					return ThicknessSnowMode.Snow15;
				case "0.30":
					_enableDeformation = true;
					return ThicknessSnowMode.Snow30;
				case "0.40":
					_enableDeformation = true;
					return ThicknessSnowMode.Snow40;
				default:
					_enableDeformation = false;
					return ThicknessSnowMode.Snow0;
			}
		}

		// On event receive, this happen in PI
		private void onEvent(BaseNetMessage msg)
		{
			// Applies a thickness change sent by the other side, with the same reset and reflatten
			// as OnThicknessSnow but no weather check. It raises only the local event, so the
			// change is not sent back to the server.
			DeformableSurfaceMessage message = msg as DeformableSurfaceMessage;

			_enableDeformation = message.value;
			_thicknessSnowDefault = message.thicknessSnowMode;

			_deformableSurfaceController.ModifiedCurrentSurfaces.Clear();

			_textureManager.RemoveFiles();

			_coroutineService.StartCoroutine(this, _deformableSurfaceController.FlattenOffsetMap(_thicknessSnow[(int)ThicknessSnowDefault], _deformableSurfaces));

			SendLocalEvent();
		}

		/// <summary>
		/// Raises OnEnvEvent and sends the current enable flag and mode to the server, for the
		/// broadcast registered in Inject.
		/// </summary>
		private void SendEnvEvent()
		{
			SendLocalEvent();

			_netMessage.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE, new DeformableSurfaceMessage(_enableDeformation, _thicknessSnowDefault));
		}

		private void SendLocalEvent()
		{
			// Fires only when there is a subscriber, and passes this object and the enable flag.
			if (ObjectUtil.IsNotNull(OnEnvEvent))
			{
				OnEnvEvent(this, _enableDeformation);
			}
		}

		#region net messages
		// On Initial status received, this happen in PI
		private void OnInitializeThicknessDefault(BaseNetMessage message)
		{
			// Handles the simulator's reply to the initial request. The int is cast back to a
			// mode, deformation is on for any mode except Snow0, and all surfaces are flattened to
			// that mode.
			IntNetMessage innerMessage = message as IntNetMessage;

			_thicknessSnowDefault = (ThicknessSnowMode)innerMessage.value;
			_enableDeformation = _thicknessSnowDefault != ThicknessSnowMode.Snow0;

			_coroutineService.StartCoroutine(this, _deformableSurfaceController.FlattenOffsetMap(_thicknessSnow[(int)ThicknessSnowDefault], _deformableSurfaces));

			SendLocalEvent();
		}

		private void OnDeformableSurfaceInitialStatus(BaseNetMessage message)
		{
			DefSurfInitialStatusMessage innerMessage = message as DefSurfInitialStatusMessage;

			_textureManager.ReadNetTexture(innerMessage);
		}

		// Initial state is requested(PI), this happen in simulator
		private void OnRequest(NetworkMessage netMsg)
		{
			// Replies only to the requesting connection, sending the current mode as an int.
			_netMessage.ServerSendMessageToClient(netMsg.conn, NetMessageType.DEFORMABLESURFACE_THICKNESS_DEFAULT, new IntNetMessage((int)ThicknessSnowDefault));
		}
		#endregion net messages

		private void InitAdditionalCamera(Transform transformVehicles)
		{
			AdditionalCamera = GameObject.Instantiate(_spd._additionalCamera, transformVehicles).GetComponent<Camera>();
			// Unity reads one cull distance per layer, across 32 layers. A zero keeps the far clip
			// plane, and the Water layer is culled beyond 100.
			float[] distances = new float[32];
			distances[UnityEngine.LayerMask.NameToLayer("Water")] = 100;
			AdditionalCamera.layerCullDistances = distances;
		}

		private void OnFilesInPI(string file)
		{
			// Finds the first surface whose name equals the arrived file. If that name is among
			// the loaded texture files, the surface is restored and its texture reloaded; other
			// names are ignored.
			for (int i = 0; i < _deformableSurfaces.Count; i++)
			{
				if (_deformableSurfaces[i].name != file)
				{
					continue;
				}
				if (_textureManager.LoadedTexturesFiles.Contains(_deformableSurfaces[i].name))
				{
                    // This happens when we are in the middle of the execution but we have just changed the snow height
                    //	and the surface of this snow has already been modified. So we have to call the line:
                    //	surface.Restore(); to set the surface to its original mesh and thus be able to modify it with 
                    //	the new height.
                    _deformableSurfaces[i].Restore();
                    
                    _textureManager.LoadTexture(_deformableSurfaces[i]);
					break;
				}
			}
		}
	}

}
