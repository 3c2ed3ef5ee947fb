namespace TellaDor.Services
{
    /// <summary>
    /// Base of the services that are plain classes (not MonoBehaviours): they register themselves in the scene's
    /// ServiceHelper when they are created, so that a service instanced twice (a wrong binding) is detected, and they
    /// fail with the codes below.
    /// </summary>
    public abstract class AbstractService : IService
    {
        /// <summary>
        /// Group code of a failure.
        /// </summary>
        public enum FailType
        {
            AlreadyInitialized = 1,
            NotInitialized = 2
        }

        /// <summary>
        /// Error code of a failure.
        /// </summary>
        public enum SubErrors
        {
            Error = 1,
            Failed = 2
        }

        protected const string SERVICE_INITIALIZED_TWICE_ERRMSG = "Service {0} has been instanced twice";

        private readonly ServiceHelper _serviceHelper;
        private string _serviceName;

        public abstract event ServiceReady OnServiceReady;

        public abstract event ServiceInitializationFailed OnServiceFailed;

        protected AbstractService(ServiceHelper serviceHelper)
        {
            _serviceHelper = serviceHelper;
            if (_serviceHelper.AddInstance(this) > 1)
            {
                UnityEngine.Debug.LogError(ServiceName + " There are more than one instance!!!! Check dependencies");
            }
        }

        /// <summary>
        /// Gets a text to define the service name
        /// </summary>
        public virtual string ServiceName
        {
            get
            {
                if (string.IsNullOrEmpty(_serviceName))
                {
                    _serviceName = GetType().ToString();
                }
                return _serviceName;
            }
        }

        /// <summary>
        /// Info if the service is created and started
        /// </summary>
        public virtual bool IsServiceReady { get; protected set; }

        /// <summary>
        /// Whether another instance of this service was created before this one.
        /// </summary>
        protected bool CheckInstance()
        {
            return _serviceHelper.HasBeenInstancedPreviously(this);
        }
    }
}
