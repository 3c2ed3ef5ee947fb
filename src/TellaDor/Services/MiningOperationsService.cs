using System;
using System.Collections.Generic;
using Assets.tellador.platform.DeformableMeshes;
using ioc.Core;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Scene service of the mining operations (MineSim / MQ products): it starts the deformable mesh zones (server mode,
    /// with LOD, in simulation; client mode otherwise), hands out the scenery cargo accounting and the remote unload zone,
    /// keeps the pool of AI dumpers that the CargoDumperSpawnerManager calls to the dumper call zones, and tells the
    /// tiles of the deformable meshes modified.
    /// </summary>
    public class MiningOperationsService : MonoService, IMiningOperationsService, ISceneService
    {
        /// <summary>
        /// A tile of a deformable mesh zone changed its heights.
        /// </summary>
        public class TileModifiedEventArgs : EventArgs
        {
            public int ZoneId { get; private set; }
            public int TileIndex { get; private set; }

            public TileModifiedEventArgs(int zoneId, int tileIndex)
            {
                ZoneId = zoneId;
                TileIndex = tileIndex;
            }
        }

        // The dumper flow keeps one dumper at a time: the next one is spawned once the previous one is disabled.
        private const int DUMPER_POOL_SIZE = 1;

        [SerializeField] private DeformableMeshController _deformableMeshController;
        [SerializeField] private SceneryCargoManager _cargoManager;
        [SerializeField] private CargoDumperSpawnerManager _cargoDumperSpawnerManager;

        [Inject] private DiContainer _container;
        [Inject] private DeformableMeshLODFactory _lodFactory;
        [Inject] private IVehicleService _vehicleService;
        [Inject] private ITrafficService _trafficService;
        [Inject] private ITrafficVehicleFactoryService _trafficVehicleFactory;
        [Inject] private ISimulatorModes _simulatorModes;
        [Inject] private INetworkMessageService _netMessage;

        private readonly RemoteUnloadZone _remoteUnloadZone = new RemoteUnloadZone();
        private readonly List<TSTrafficAI> _dumperPool = new List<TSTrafficAI>();
        private bool _vehiclePoolReady;
        private NetworkMessageID _netMessageId;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public event Action IsVehiclePoolReady;
        public event EventHandler<TileModifiedEventArgs> TileModified;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, IServiceFailedCode.WrongServiceInstance, IServiceFailedSeverity.Error,
                    "Service " + ServiceName + " has been instanced twice");
                return;
            }

            if (_simulatorModes.IsSimulationMode())
            {
                _deformableMeshController.InitializeInServerMode(_container, _lodFactory);
            }
            else
            {
                _deformableMeshController.InitializeInClientMode(_container, _lodFactory);
                _netMessageId = _netMessage.RegisterClientMessageHandler<DeformableMeshesStatusNetMessage>(NetMessageType.DEFORMABLEMESHES_STATUS, OnMeshTileStatus);
            }

            _cargoDumperSpawnerManager.Initialize(this, _vehicleService);
            WhenReady(_trafficVehicleFactory, CreateDumperPool);

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void OnExerciseEndInScene()
        {
        }

        public void FinalizeInScene()
        {
            IsServiceReady = false;
            if (_netMessageId != null)
            {
                _netMessage.UnRegisterClientMessageHandler(_netMessageId);
            }
            _deformableMeshController.Dispose();
            _cargoManager.Dispose();
            if (_vehiclePoolReady)
            {
                _cargoDumperSpawnerManager.Dispose();
            }
            foreach (TSTrafficAI dumper in _dumperPool)
            {
                Destroy(dumper.gameObject);
            }
            _dumperPool.Clear();
        }

        public DeformableMeshController GetDeformableMeshController()
        {
            return _deformableMeshController;
        }

        public ISceneryCargoManager GetCargoManager()
        {
            return _cargoManager;
        }

        public CargoDumperSpawnerManager GetCargoDumperSpawnerManager()
        {
            return _cargoDumperSpawnerManager;
        }

        public RemoteUnloadZone GetRemoteUnloadZone()
        {
            return _remoteUnloadZone;
        }

        /// <summary>
        /// Places a free dumper of the pool on the lane.
        /// </summary>
        public TSTrafficAI SpawnCargoDumper(int laneindex)
        {
            TSTrafficAI dumper = _dumperPool.Find(item => !item.gameObject.activeSelf);
            if (dumper == null)
            {
                Debug.LogWarning(ServiceName + " There is no free dumper in the pool");
                return null;
            }
            _trafficService.SpawnTrafficEntity(dumper, laneindex);
            return dumper;
        }

        /// <summary>
        /// Takes the dumper (a TSTrafficAI) off the traffic, back to the pool: its unload zone stops counting before it
        /// is disabled, so that the cargo it loses on disabling is not discounted.
        /// </summary>
        public void DisableDumper(object sender)
        {
            TSTrafficAI dumper = (TSTrafficAI)sender;
            _cargoManager.UnsubscribeToCargoOperations(dumper.GetComponentInChildren<UnloadZoneContainer>());
            _trafficService.ReleaseTrafficEntity(dumper);
        }

        /// <summary>
        /// Sends the tile's heights (GetDeformableMeshesStatus) to the instructor post in a
        /// DeformableMeshesStatusNetMessage.
        /// </summary>
        public void NetNotifyMeshTileModified(int zoneid, int tileindex)
        {
            DeformableMeshesStatusNetMessage message = new DeformableMeshesStatusNetMessage();
            message.Data = GetDeformableMeshesStatus(zoneid, tileindex);
            _netMessage.ServerSendMessageToAll(NetMessageType.DEFORMABLEMESHES_STATUS, message);
        }

        /// <summary>
        /// On the instructor post: the simulator's heights of a tile, set on the tile's vertices.
        /// </summary>
        private void OnMeshTileStatus(BaseNetMessage message)
        {
            DeformableMeshStatusData status = ((DeformableMeshesStatusNetMessage)message).Data;
            DeformableMeshZone zone = _deformableMeshController.DeformableMeshZones.Find(item => item.Id == status.ZoneId);
            if (zone == null)
            {
                Debug.LogWarning(ServiceName + " No deformable mesh zone " + status.ZoneId);
                return;
            }

            for (int vertex = 0; vertex < status.HeightsArray.Length; vertex++)
            {
                zone.AddOrRemoveInPoint(status.TileIndex, vertex, status.HeightsArray[vertex]);
            }
            zone.UpdateTerrain();
        }

        public void NotifyTileModified(int zoneid, int tileindex)
        {
            TileModified?.Invoke(this, new TileModifiedEventArgs(zoneid, tileindex));
        }

        /// <summary>
        /// The heights of a tile of a zone, by vertex of the tile (x * VerticesPerTileSide + z, as the zone's
        /// AddOrRemoveInPoint takes them).
        /// </summary>
        public DeformableMeshStatusData GetDeformableMeshesStatus(int id, int tileindex)
        {
            DeformableMeshZone zone = _deformableMeshController.DeformableMeshZones.Find(item => item.Id == id);
            if (zone == null)
            {
                return null;
            }

            int side = zone.VerticesPerTileSide;
            int offsetX = tileindex / zone.NumOfTiles * (side - 1);
            int offsetZ = tileindex % zone.NumOfTiles * (side - 1);
            float[] heights = new float[side * side];
            for (int x = 0; x < side; x++)
            {
                for (int z = 0; z < side; z++)
                {
                    heights[x * side + z] = zone.VertexArray[offsetZ + z, offsetX + x];
                }
            }

            DeformableMeshStatusData status = new DeformableMeshStatusData();
            status.ZoneId = id;
            status.TileIndex = tileindex;
            status.HeightsArray = heights;
            return status;
        }

        private void WhenReady(IService service, Action action)
        {
            if (service.IsServiceReady)
            {
                action();
            }
            else
            {
                service.OnServiceReady += (IService readyService) => action();
            }
        }

        private void CreateDumperPool()
        {
            for (int i = 0; i < DUMPER_POOL_SIZE; i++)
            {
                _trafficVehicleFactory.Create(TrafficVehicleInfo.Id.Dumper, OnDumperCreated);
            }
        }

        private void OnDumperCreated(GameObject dumper)
        {
            dumper.SetActive(false);
            _dumperPool.Add(dumper.GetComponent<TSTrafficAI>());

            if (_dumperPool.Count == DUMPER_POOL_SIZE)
            {
                WhenReady(_trafficService, () => _vehicleService.SubscribeVehicleReady(OnVehiclePoolReady));
            }
        }

        // The call zones need the user vehicle, and the dumpers the traffic lanes.
        private void OnVehiclePoolReady()
        {
            _vehiclePoolReady = true;
            Debug.Log(ServiceName + " Dumper pool ready");
            IsVehiclePoolReady?.Invoke();
        }
    }
}
