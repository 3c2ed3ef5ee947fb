using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// Basic para to create a service.
	/// </summary>
	public abstract class MonoService : MonoBehaviour, IService
	{
		/// <summary>
		/// Filled by Zenject injection, which has to run before Start; Start only logs a null
		/// helper and then dereferences it.
		/// </summary>
		[Inject]
		private ServiceHelper _serviceHelper;

		private string _serviceName;

		public abstract event ServiceReady OnServiceReady;

		public abstract event ServiceInitializationFailed OnServiceFailed;

		/// <summary>
		/// Nofify to the _serviceHelper that this singleton has been created once time
		/// </summary>
		protected virtual void Start()
		{
			if (_serviceHelper == null)
			{
				Debug.LogError(ServiceName + " ServiceHelper is null");
			}
			// A result above one means this service type already registered an instance; the
			// duplicate is only logged, not removed.
			if (_serviceHelper.AddInstance(this) > 1)
			{
				Debug.LogError(ServiceName + " There are more than one instance!!!! Check dependencies");
			}
		}

		/// <summary>
		/// Gets a text to define the service name
		/// </summary>
		public virtual string ServiceName
		{
			get
			{
				// Computed once from the runtime type, so each subclass reports its full type name
				// unless it overrides ServiceName.
				if (String.IsNullOrEmpty(_serviceName))
				{
					_serviceName = this.GetType().ToString();
				}
				return _serviceName;
			}
		}

		/// <summary>
		/// Info if the service is created and starterd
		/// </summary>
		protected bool CheckInstance()
		{
			return _serviceHelper.HasBeenInstancedPreviously(this);
		}

		/// <summary>
		/// What to do when the service is ready
		/// </summary>
		public virtual bool IsServiceReady { get; protected set; }


	}
}
