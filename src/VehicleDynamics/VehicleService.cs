/*
 * Keeps one user vehicle (a motor vehicle plus a chain of trailers) in step with the one vehicle
 * of a remote peer, and builds, spawns and tears down the local vehicles. InitializeInScene builds
 * the vehicles and waits until every one reports ready, then runs NetInitialize. NetInitialize
 * swaps vehicle identities over VEHICLE_INFO and lists of TransformSync network ids over
 * VEHICLE_TRANSFORM_SYNCS, then starts coroutines that send local transforms and align remote
 * interpolation clocks every 0.1 s. Spawn requests arrive through Zenject signals and move every
 * vehicle to one pose in a fixed-update sequence. A completed spawn flags the next few transform
 * sends.
 */
namespace VehicleDynamics
{
    using TellaDor;
    using TellaDor.Services;
    using TellaDor.Services.Network;
    using TellaDor.Services.Network.Messages;
    using TellaDor.Signals;
    using TellaDor.Vehicles;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Networking;
    using Zenject;

    public partial class VehicleService : MonoService, IVehicleService
    {
        [Inject]
        private INetworkService netService;

        [Inject]
        private INetworkMessageService netMessageService;

        [Inject]
        private IVehicleDatabaseService databaseService;

        /// <summary>
        /// Read in SendMotorVehicle to gather breakdown ids from the main vehicle and its trailers.
        /// </summary>
        [Inject]
        private IVehicleService vehicleService;

        /// <summary>
        /// Decides in InitializeInScene whether vehicles are built at all; in replay mode none are.
        /// </summary>
        [Inject]
        private TellaDor.SimulatorModes.ISimulatorModes simMode;

        /// <summary>
        /// Peer's physics vehicle and graphic model, resolved from the network ids in its
        /// VEHICLE_INFO message; they stay null until both objects exist locally.
        /// </summary>
        private GameObject remoteMotorVehicle;
        private GameObject remoteGraphicVehicle;
        public event Action OnRemoteVehicle;
        /// <summary>
        /// Network id of the last remote vehicle accepted by OnVehicleInfo. Repeat messages with
        /// this id are ignored.
        /// </summary>
        private NetworkInstanceId currentRemoteMotorVehicle;
        private NetworkInstanceId currentRemoteGraphicVehicle;
        private RemoteVehicleHelper remoteMotorVehicleHelper;
        public VehicleDatabase.UserVehicleHelper RemoteStaticInfo { get; private set; }
        public IRemoteVehicleHelper RemoteMotorVehicle => remoteMotorVehicleHelper;

        private void NetInitialize()
        {
            this.VehicleInfoInitialize();
            this.VehicleSyncInitialize();
        }

        private void NetFinalize()
        {
            this.VehicleInfoFinalize();
            this.VehicleSyncFinalize();
            base.StopAllCoroutines();
        }

        /// <summary>
        /// Returns true when t is the remote motor vehicle's root or one of its child transforms.
        /// Returns false until a remote vehicle has been resolved.
        /// </summary>
        public bool IsRemoteVehicle(Transform t)
        {
            if (ObjectUtil.IsNull(remoteMotorVehicle))
            {
                return false;
            }
            return remoteMotorVehicle.GetComponentsInChildren<Transform>().Any(rt => rt == t);
        }

        #region Vehicle Info

        private NetworkMessageID vehicleInfoMessage;

        private void VehicleInfoInitialize()
        {
            // One type serves both directions: the client handler takes the peer's info, and the
            // server relays each client's message to the other clients. The local info is sent at
            // once, so a peer that is already connected can reply.
            this.vehicleInfoMessage = this.netMessageService.RegisterClientMessageHandler<MotorVehicleInitNetMessage>(NetMessageType.VEHICLE_INFO, this.OnVehicleInfo);
            this.netMessageService.RegisterServerBroadcastOthers<MotorVehicleInitNetMessage>(NetMessageType.VEHICLE_INFO);
            this.SendMotorVehicle();
        }

        private void VehicleInfoFinalize()
        {
            this.netMessageService.UnRegisterClientMessageHandler(this.vehicleInfoMessage);
        }

        private void SendMotorVehicle()
        {
            // The message carries the physics vehicle's net id and the 3D model's net id, so the
            // receiver can find both objects with ClientScene.FindLocalObject.
            NetworkIdentity identity = this.motorVehicle.GetComponentInVehicle<NetworkIdentity>();
            NetworkIdentity graphicIdentity = this.MainVehicle.Model3D.GetComponent<NetworkIdentity>();

            List<VehicleDynamics.Breakdown.Id> breakdownsList = new List<VehicleDynamics.Breakdown.Id>();
            breakdownsList = vehicleService.MainVehicle.BreakdownController.GetAllIdVehicleBreakdowns();
            // Trailer ids that are already in the list are skipped, so a breakdown shared by the
            // main vehicle and a trailer is sent once; the count field is the length of the merged
            // list.
            foreach(var trailer in vehicleService.Trailers)
            {
                breakdownsList.AddRange(
                    trailer.BreakdownController.GetAllIdVehicleBreakdowns().FindAll(
                    id => !breakdownsList.Contains(id)));
            }
            this.netMessageService.ClientSendMessageToServer(NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(identity.netId, 
                graphicIdentity.netId, StaticInfo.MenuKey,breakdownsList.Count, breakdownsList));
        }

        private void OnVehicleInfo(BaseNetMessage netMsg)
        {
            // The early return ends the exchange: both sides answer each accepted message with
            // their own info, and a peer whose id is already recorded is not answered again.
            MotorVehicleInitNetMessage vnetmsg = netMsg as MotorVehicleInitNetMessage;
            // Avoid receiving many messages of vehicles with the same netId.
            if (!this.currentRemoteMotorVehicle.IsEmpty() && this.currentRemoteMotorVehicle == vnetmsg.InstanceId)
            {
                return;
            }

            this.remoteMotorVehicle = ClientScene.FindLocalObject(vnetmsg.InstanceId);
            this.remoteGraphicVehicle = ClientScene.FindLocalObject(vnetmsg.InstanceGraphicId);

            // Avoid receiving many messages of vehicles with the not null vehicles remote
            if (ObjectUtil.IsNotNull(this.remoteMotorVehicle) && ObjectUtil.IsNotNull(this.remoteGraphicVehicle))
            {
                this.currentRemoteMotorVehicle = vnetmsg.InstanceId;
                this.currentRemoteGraphicVehicle = vnetmsg.InstanceGraphicId;
                this.remoteMotorVehicleHelper = new RemoteVehicleHelper(this.remoteMotorVehicle.transform, this.remoteGraphicVehicle.gameObject, vnetmsg.VehicleBreakdownsList);
                this.RemoteStaticInfo = databaseService.GetByMenuKey(vnetmsg.MenuKey);

                // For a forklift the remote side shows only the graphic model: mast animators, the
                // physics object and the VR movable components are switched off, so the model is
                // driven only by synced transforms.
                AGXForkliftDescriptor descriptor = this.remoteGraphicVehicle.GetComponent<AGXForkliftDescriptor>();
                if (ObjectUtil.IsNotNull(descriptor))
                {
                    descriptor.MastAnimatorController.enabled = false;
                    descriptor.MastHydraulicsAnimatorController.enabled = false;
                    this.remoteMotorVehicle.SetActive(false);
                    var vrMovables =this.remoteGraphicVehicle.GetComponentsInChildren<TellaDor.Services.VR.VehicleMovable>();
                    foreach (var item in vrMovables)
                    {
                        item.enabled = false;
                    }
                }

                if (ObjectUtil.IsNotNull(this.OnRemoteVehicle))
                {
                    this.OnRemoteVehicle();
                }
            }

            // Sent after every received message, including ignored and unresolved ones, so the
            // peer learns about this vehicle even if it connected later.
            this.SendMotorVehicle();
        }

        #endregion

        #region Vehicle Sync

        private NetworkMessageID vehicleSyncsMessage;
        private NetworkMessageID _vehicleUnSyncsMessage;
        /// <summary>
        /// Local TransformSync components (main vehicle first, then trailers) that
        /// DoManualTransformSync sends, and the peer's matching components that get their clock
        /// aligned.
        /// </summary>
        private List<TransformSync> vehicleTransformSyncs;
        private List<TransformSync> remoteTransformSyncs;
        private Coroutine transformCoroutine;

        private void VehicleSyncInitialize()
        {
            // Two message types: SYNCS carries the full list of a peer's TransformSync ids,
            // UNSYNCS carries one id that should no longer be synced.
            this.vehicleSyncsMessage = this.netMessageService.RegisterClientMessageHandler<MultipleNetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_SYNCS, this.OnOtherSyncs);
            this.netMessageService.RegisterServerBroadcastOthers<MultipleNetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_SYNCS);

            this._vehicleUnSyncsMessage = this.netMessageService.RegisterClientMessageHandler<NetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_UNSYNCS, this.OnOtherUnSyncs);
            this.netMessageService.RegisterServerBroadcastOthers<NetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_UNSYNCS);

            // The list must be loaded before it is sent and before manual sync walks it.
            this.LoadTransformSyncs();
            this.SendTransformSyncs();
            this.InitManualTransformSync();
        }

        private void VehicleSyncFinalize()
        {
            this.netMessageService.UnRegisterClientMessageHandler(this.vehicleSyncsMessage);
            this.netMessageService.UnRegisterClientMessageHandler(this._vehicleUnSyncsMessage);
            // Undoes the subscription made in InitManualTransformSync. Stopping coroutines ends
            // both sync loops before their list is destroyed.
            this.OnCompletedSpawn -= this.SendRespawnToInterpolation;
            base.StopAllCoroutines();
            if (ObjectUtil.IsNotNull(this.vehicleTransformSyncs))
            {
                // Destroys the TransformSync components themselves, then drops the list, so
                // AddTransformSync cannot be used until VehicleSyncInitialize runs again.
                foreach (TransformSync tsync in this.vehicleTransformSyncs)
                {
                    if (ObjectUtil.IsNotNull(tsync))
                    {
                        Destroy(tsync);
                    }
                }

                this.vehicleTransformSyncs.Clear();
                this.vehicleTransformSyncs = null;
            }
        }

        private void LoadTransformSyncs()
        {
            this.vehicleTransformSyncs = new List<TransformSync>();
            this.vehicleTransformSyncs.AddRange(this.MainVehicle.GetComponentsInVehicle<TransformSync>());
            if (this.HasTrailers)
            {
                foreach (IUserVehicle trailer in this.Trailers)
                {
                    this.vehicleTransformSyncs.AddRange(trailer.GetComponentsInVehicle<TransformSync>());
                }
            }
        }

        private void SendTransformSyncs()
        {
            this.netMessageService.ClientSendMessageToServer(NetMessageType.VEHICLE_TRANSFORM_SYNCS, new MultipleNetIdentityNetMessage(this.vehicleTransformSyncs.Select(sync => sync.netId).ToList()));
        }

        private void OnOtherSyncs(BaseNetMessage message)
        {
            MultipleNetIdentityNetMessage mmsg = message as MultipleNetIdentityNetMessage;
            // The list is rebuilt only when it is missing or its size differs. Ids that cannot be
            // found are skipped, so the list can come out short. For example, 3 ids with 2 found
            // leaves 2 entries, and the next 3-id message rebuilds again until all are found.
            if (ObjectUtil.IsNull(this.remoteTransformSyncs) || mmsg.instancesId.Count != this.remoteTransformSyncs.Count)
            {
                this.remoteTransformSyncs = new List<TransformSync>();
                foreach (NetworkInstanceId instanceId in mmsg.instancesId)
                {
                    GameObject syncObject = ClientScene.FindLocalObject(instanceId);
                    if (ObjectUtil.IsNotNull(syncObject))
                    {
                        this.remoteTransformSyncs.Add(syncObject.GetComponent<TransformSync>());
                    }
                }

                // Replies with the local list so the peer can build its remote list too. The
                // interpolation coroutine is restarted so only one copy runs.
                this.SendTransformSyncs();

                if (ObjectUtil.IsNotNull(this.transformCoroutine))
                {
                    base.StopCoroutine(this.transformCoroutine);
                }

                this.transformCoroutine = base.StartCoroutine(this.SynchronizeTransformInterpolation());
            }
        }

        private void OnOtherUnSyncs(BaseNetMessage message)
        {
            NetIdentityNetMessage netmsg = message as NetIdentityNetMessage;
            GameObject syncObject = ClientScene.FindLocalObject(netmsg.instanceId);
            // Ids that cannot be resolved, or whose object has no TransformSync, are ignored.
            TransformSync tsync = ObjectUtil.IsNotNull(syncObject) ? syncObject.GetComponent<TransformSync>() : null;
            if (tsync != null)
            {
                this.remoteTransformSyncs.Remove(tsync);
            }
        }

        /// <summary>
        /// Local transforms are sent only by DoManualTransformSync, so every part of the vehicle
        /// shares one timestamp per send.
        /// </summary>
        private void InitManualTransformSync()
        {
            // Turn off automatic sync
            foreach (TransformSync tsync in this.vehicleTransformSyncs)
            {
                tsync.StopAutomaticSync();
            }

            base.StartCoroutine(this.DoManualTransformSync());
            this.OnCompletedSpawn += this.SendRespawnToInterpolation;
        }

        /// <summary>
        /// Counts down the sends still to be flagged as respawn sends. SendRespawnToInterpolation
        /// sets it to 4 when a spawn completes. It runs 4, 3, 2, 1 on the next four sends, which
        /// pass true; it then stays at 0, and later sends pass false.
        /// </summary>
        private int respawned;
        private void SendRespawnToInterpolation()
        {
            this.respawned = 4;
        }

        private IEnumerator DoManualTransformSync()
        {
            var sendInterval = new WaitForSeconds(0.1f);

            while (true)
            {
                // While disconnected it only waits; the respawn count is not used up.
                if (!this.netService.IsConnected())
                {
                    yield return sendInterval;
                }
                else
                {
                    // All syncs in one pass get the same time so the receiver can interpolate the
                    // parts together.
                    float time = Time.timeSinceLevelLoad;
                    foreach (TransformSync tsync in this.vehicleTransformSyncs)
                    {
                        tsync.SendTransforms(time, this.respawned > 0);
                    }

                    this.respawned--;

                    // Clamped so the counter does not keep falling below zero between spawns.
                    if (this.respawned < 0)
                    {
                        this.respawned = 0;
                    }

                    yield return sendInterval;
                }
            }
        }

        /// <summary>
        /// Every 0.1 s copies the first remote sync's SyncTime to all the others, so every remote
        /// part interpolates on the same clock. With fewer than two entries there is nothing to
        /// align.
        /// </summary>
        private IEnumerator SynchronizeTransformInterpolation()
        {
            var seconds = new WaitForSeconds(0.1f);
            while (true)
            {
                yield return seconds;

                if (!ObjectUtil.IsNull(this.remoteTransformSyncs))
                {
                    if (this.remoteTransformSyncs.Count > 1)
                    {
                        float time = this.remoteTransformSyncs[0].SyncTime;
                        for (int i = this.remoteTransformSyncs.Count - 1; i > 0; i--)
                        {
                            this.remoteTransformSyncs[i].SyncTime = time;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires VehicleSyncInitialize to have run, since it adds to the local list. The whole
        /// list is sent again so the peer's count changes and it rebuilds its remote list.
        /// </summary>
        public void AddTransformSync(TransformSync sync)
        {
            this.vehicleTransformSyncs.Add(sync);
            sync.StopAutomaticSync();
            SendTransformSyncs();
        }

        /// <summary>
        /// Only listed syncs are handled. The component goes back to automatic sync, and the peer
        /// is told to drop its id.
        /// </summary>
        public void RemoveTransformSync(TransformSync sync)
        {
            if (this.vehicleTransformSyncs.Contains(sync))
            {
                this.vehicleTransformSyncs.Remove(sync);
                sync.StartAutomaticSync();

                this.netMessageService.ClientSendMessageToServer(NetMessageType.VEHICLE_TRANSFORM_UNSYNCS, new NetIdentityNetMessage(sync.netId));
            }
        }


        #endregion

        #region Spawn

        /// <summary>
        /// OnCompletedSpawn is also what sets the respawn counter for transform sends.
        /// </summary>
        public event Action OnStartSpawn;
        public event Action OnCompletedSpawn;

        [System.ComponentModel.DefaultValue(false)]
        public bool IsSpawning { get; private set; }

        #endregion

        #region IVehicleService properties

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public VehicleDatabase.UserVehicleHelper StaticInfo { get; private set; }

        public bool HasTrailers { get; private set; }

        public IUserVehicle MainVehicle
        {
            get
            {
                return this.motorVehicle;
            }
        }

        public IUserVehicle[] Trailers
        {
            get
            {
                return this.trailers;
            }
        }

        /// <summary>
        /// The vehicles list holds the main vehicle followed by trailers in chain order, so this is
        /// the tail trailer, or the main vehicle when there are none. In replay mode the list is
        /// empty and Last() throws.
        /// </summary>
        public IUserVehicle LastVehicle
        {
            get
            {
                return this.vehicles.Last();
            }
        }

        #endregion

        #region Private fields

        private SpawnRequestedSignalByTransform _spawnRequestedSignalByTransform;
        private SpawnRequestedSignalByVectorQuaternion _spawnRequestedSignalByVectorQuaternion;

        private ICoroutineService _coroutineService;
        private VehicleFactory.IVehicleFactoryService _vehicleFactoryService;

        private int trailerCount;
        private BaseUserVehicle motorVehicle;
        private IUserVehicle[] trailers;
        private List<BaseUserVehicle> vehicles;
        private List<Action> vehicleReadyObservers;

        #endregion

        /// <summary>
        /// Zenject method injection. Spawn signals are listened to from here until
        /// OnExerciseEndInScene stops listening.
        /// </summary>
        [Inject]
        public void Construct(SpawnRequestedSignalByTransform spawnRequestedSignalByTransform, SpawnRequestedSignalByVectorQuaternion spawnRequestedSignalByVectorQuaternion, ICoroutineService coroutineService, VehicleFactory.IVehicleFactoryService vehicleFactoryService)
        {
            this._spawnRequestedSignalByTransform = spawnRequestedSignalByTransform;
            this._spawnRequestedSignalByVectorQuaternion = spawnRequestedSignalByVectorQuaternion;
            this._coroutineService = coroutineService;
            this._vehicleFactoryService = vehicleFactoryService;
            this._spawnRequestedSignalByTransform.Listen(this.HandleSpawnRequested);
            _spawnRequestedSignalByVectorQuaternion.Listen(HandleSpawnRequestedVectorQuaternion);
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (this.CheckInstance())
            {
                if (this.OnServiceFailed != null)
                {
                    // A second instance reports failure and builds nothing.
                    this.OnServiceFailed(this, 0x13, 1, string.Format("Service {0} has been instanced twice", this.ServiceName));
                }
            }
            else if (this.simMode.IsReplayMode())
            {
                // The replay's vehicle is the recorded graphic vehicle that the replay service spawns: none is built here.
                this.vehicles = new List<BaseUserVehicle>();
                this.IsServiceReady = true;
                if (this.OnServiceReady != null)
                {
                    this.OnServiceReady(this);
                }
            }
            else
            {
                // Main vehicle first, since trailers are attached to it. NetInitialize is queued
                // before any vehicle initializes, so it runs once all vehicles report ready. Each
                // vehicle calls NotifyReady when done.
                this.StaticInfo = this._vehicleFactoryService.UserVehicleStaticInfo;
                this.CreateMainVehicle();
                this.CreateTrailers();
                this.SubscribeVehicleReady(this.NetInitialize);

                this.vehicles.ForEach(vehicle => vehicle.Initialize(this.NotifyReady));
            }
        }
        public void OnExerciseEndInScene()
        {
            this._spawnRequestedSignalByTransform.Unlisten(this.HandleSpawnRequested);
            _spawnRequestedSignalByVectorQuaternion.Unlisten(HandleSpawnRequestedVectorQuaternion);
            // Only ready state and signal listening are undone here; vehicles and network handlers
            // are released by FinalizeInScene.
            this.IsServiceReady = false;
        }
        public void FinalizeInScene()
        {
            this.vehicles.ForEach(vehicle => vehicle.Dispose());
            this.NetFinalize();
        }

        private void CreateMainVehicle()
        {
            this.vehicles = new List<BaseUserVehicle>();

            BaseUserVehicle mainVehicle = this._vehicleFactoryService.MotorVehicleFactory.InstantiateRoot();
            mainVehicle.Create(this.transform, this._vehicleFactoryService.MotorVehicleFactory, null, null, null);
            this.vehicles.Add(mainVehicle);

            this.motorVehicle = mainVehicle;
        }

        /// <summary>
        /// Each trailer is created against the vehicle in front of it and that vehicle's factory,
        /// with the motor vehicle passed as the chain root. With two factories, trailer 0 is
        /// attached to the motor vehicle and trailer 1 is attached to trailer 0 built by
        /// TrailerFactories[0].
        /// </summary>
        private void CreateTrailers()
        {
            this.trailerCount = this._vehicleFactoryService.TrailerFactories.Count;
            this.HasTrailers = this.trailerCount > 0;
            this.trailers = new IUserVehicle[this.trailerCount];

            for (int i = 0; i < this.trailers.Length; i++)
            {
                VehicleFactory.VehicleFactory previousFactory;
                BaseUserVehicle previousVehicle;
                if (i == 0)
                {
                    previousFactory = this._vehicleFactoryService.MotorVehicleFactory;
                    previousVehicle = this.motorVehicle;
                }
                else
                {
                    previousFactory = this._vehicleFactoryService.TrailerFactories[i - 1];
                    previousVehicle = (BaseUserVehicle)this.trailers[i - 1];
                }
                VehicleFactory.TrailerFactory factory = this._vehicleFactoryService.TrailerFactories[i];
                BaseUserVehicle vehicle = factory.InstantiateRoot();
                vehicle.Create(this.transform, factory, previousVehicle, previousFactory, this.motorVehicle);
                this.trailers[i] = vehicle;
                this.vehicles.Add(vehicle);
            }
        }

        /// <summary>
        /// Null callbacks are ignored. Once the service is ready the callback runs at once; before
        /// that it is queued until NotifyReady runs the queue.
        /// </summary>
        public void SubscribeVehicleReady(Action callback)
        {
            if (callback == null) return;

            if (this.IsServiceReady)
            {
                callback();
                return;
            }

            if (this.vehicleReadyObservers == null)
            {
                this.vehicleReadyObservers = new List<Action>();
            }
            this.vehicleReadyObservers.Add(callback);
        }
        /// <summary>
        /// Called once per vehicle as it finishes initializing, and fires only on the call that
        /// finds every vehicle ready. With one trailer, if the main vehicle finishes first nothing
        /// happens; when the trailer finishes, queued observers run, the queue is cleared and
        /// OnServiceReady is raised.
        /// </summary>
        private void NotifyReady()
        {
            if (this.IsVehicleServiceReady())
            {
                this.IsServiceReady = true;
                foreach (Action observer in this.vehicleReadyObservers)
                {
                    observer();
                }
                this.vehicleReadyObservers.Clear();

                if (this.OnServiceReady != null)
                {
                    this.OnServiceReady(this);
                }

                Debug.Log("User Vehicle loaded");
            }
        }
        private bool IsVehicleServiceReady()
        {
            if (this.trailers.Length == this.trailerCount)
            {
                if (this.trailers.All(trailer => trailer.IsReady))
                {
                    return this.MainVehicle.IsReady;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first vehicle, in build order, that reports t as its child, or null if none
        /// does.
        /// </summary>
        public IUserVehicle GetUserVehicleWithChild(Transform t)
        {
            return this.vehicles.FirstOrDefault(vehicle => vehicle.IsChild(t));
        }

        private void HandleSpawnRequested(Transform t)
        {
            this.Spawn(t);
        }

        private void HandleSpawnRequestedVectorQuaternion(Vector3 position, Quaternion rotation)
        {
            this.Spawn(position, rotation);
        }

        /// <summary>
        /// Before the service is ready, the spawn is deferred to OnServiceReady. The position and
        /// rotation of t are read when that event fires, not when the request is made.
        /// </summary>
        private void Spawn(Transform t)
        {
            if (this.IsServiceReady)
            {
                this.Spawn(t.position, t.rotation);
            }
            else
            {
                this.OnServiceReady += (service) => { this.Spawn(t.position, t.rotation); };
            }
        }

        private void Spawn(Vector3 position, Quaternion rotation)
        {
            this.IsSpawning = true;
            if (ObjectUtil.IsNotNull(this.OnStartSpawn))
            {
                this.OnStartSpawn();
            }
            this.StartCoroutine(this.Respawn(position, rotation));
        }

        /// <summary>
        /// Physics is turned off on every vehicle before any is moved, and turned back on a fixed
        /// step after all are placed. The chain is then moved as a whole without physics acting
        /// between the parts. Completion waits until each vehicle reports physics enabled.
        /// </summary>
        private IEnumerator Respawn(Vector3 position, Quaternion rotation)
        {
            yield return new WaitForFixedUpdate();
            this.vehicles.ForEach(vehicle => vehicle.DisablePhysics());
            this.vehicles.ForEach(vehicle => vehicle.SetPosition(position, rotation));

            yield return new WaitForFixedUpdate();
            this.vehicles.ForEach(vehicle => vehicle.EnablePhysics());

            foreach (var vehicle in this.vehicles)
            {
                yield return new WaitUntil(() => vehicle.PhysicsEnabled);
            }

            if (ObjectUtil.IsNotNull(this.OnCompletedSpawn))
            {
                this.OnCompletedSpawn();
            }
            this.IsSpawning = false;
        }

        #region IEnumerator methods

        /// <summary>
        /// Enumerates the main vehicle and then the trailers in chain order.
        /// </summary>
        public IEnumerator<IUserVehicle> GetEnumerator()
        {
            return this.vehicles.Cast<IUserVehicle>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion
    }
}
