/*
 * Base for AGX contact listeners. It takes the geometries to watch from a serialized shape list
 * and registers its enter, exit and stay callbacks with the injected collisions service according
 * to the activation mask. It removes those callbacks again when disabled. Subclasses override the
 * three policy methods; by default they keep every contact and return false on separation.
 * Registration happens in Initialize, so the service must be injected before that runs; without
 * the service nothing is registered and initialization returns false.
 */
using agxSDK;
using TellaDor.Services.Algoryx;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.AGX
{
    public abstract class BaseAlgoryxImpactListener : Collisionable
    {
        /// <summary>
        /// Optional dependency that stays null when no collisions service is bound; Initialize and
        /// OnDisable both check for that.
        /// </summary>
        protected IAlgoryxCollisionsService CollisionsService;

        [SerializeField]
        private AGXUnity.Collide.Shape[] _shapes;

        public override agxCollide.Geometry[] NativeGeometries

        {
            get
            {
                // Built once from _shapes and cached in the same order, so shapes assigned after
                // the first read are not picked up.
                if (_nativeGeometries == null)
                {
                    _nativeGeometries = new agxCollide.Geometry[_shapes.Length];

                    for (int i = 0; i < _shapes.Length; ++i)
                    {
                        _nativeGeometries[i] = _shapes[i].NativeGeometry;
                    }
                }

                return _nativeGeometries;
            }
        }

        [Inject]
        private void Construct([InjectOptional] IAlgoryxCollisionsService collisionsService) =>
            CollisionsService = collisionsService;

        protected override bool Initialize()
        {
            Rigidbody = GetComponent<AGXUnity.RigidBody>();

            // Returning false here skips both listener registration and the base initialization.
            if (CollisionsService == null)
            {
                return false;
            }

            RegisterListeners();

            return base.Initialize();
        }


        protected void RegisterListeners()
        {
            // Each flag in the mask maps to one callback: IMPACT to enter, SEPARATION to exit and
            // CONTACT to stay.
            if ((ContactEventListener.ActivationMask.IMPACT & ActivationMask) > 0)
                CollisionsService.AddEnterListener(this,
                    DoEnterPolicy);
            if ((ContactEventListener.ActivationMask.SEPARATION & ActivationMask) > 0)
                CollisionsService.AddExitListener(this,
                    DoExitPolicy);
            if ((ContactEventListener.ActivationMask.CONTACT & ActivationMask) > 0)
                CollisionsService.AddStayListener(this,
                    DoStayPolicy);
        }

        protected virtual 
            ContactEventListener.KeepContactPolicy DoStayPolicy(double arg1, GameObject gameObject1, GameObject gameObject2, 
                agxCollide.GeometryContact arg2, Tags[] tags) => ContactEventListener.KeepContactPolicy.KEEP_CONTACT;

        protected virtual
            bool DoExitPolicy(double t, GameObject gameObject1, GameObject gameObject2, agxCollide.GeometryPair geometryPair) => false;

        protected virtual
            ContactEventListener.KeepContactPolicy DoEnterPolicy(double t, GameObject gameObject1,
                GameObject gameObject2, agxCollide.GeometryContact geometryContact, Tags[] tags) => ContactEventListener.KeepContactPolicy.KEEP_CONTACT;

        protected override void OnDisable()
        {
            if (CollisionsService == null)
            {
                return;
            }

            // Mirrors RegisterListeners flag by flag, so each listener added there is removed here
            // under the same mask.
            if ((ContactEventListener.ActivationMask.IMPACT & ActivationMask) > 0)
                CollisionsService.RemoveEnterListener(this);
            if ((ContactEventListener.ActivationMask.SEPARATION & ActivationMask) > 0)
                CollisionsService.RemoveExitListener(this);
            if ((ContactEventListener.ActivationMask.CONTACT & ActivationMask) > 0)
                CollisionsService.RemoveStayListener(this);

            base.OnDisable();
        }
    }
}
