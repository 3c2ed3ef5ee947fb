using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
	/// <summary>
	/// Registry of the service instances of a scene, by service type: the services register themselves when they start,
	/// so that a service instanced twice (a wrong binding) is detected. Disposed with the scene container.
	/// </summary>
	public class ServiceHelper : IDisposable
	{
		private readonly Dictionary<Type, List<IService>> _instances = new Dictionary<Type, List<IService>>();

		/// <summary>
		/// Registers the service and returns how many instances of its type are registered.
		/// </summary>
		public int AddInstance(IService service)
		{
			List<IService> instances;
			if (!_instances.TryGetValue(service.GetType(), out instances))
			{
				instances = new List<IService>();
				_instances.Add(service.GetType(), instances);
			}
			if (!instances.Contains(service))
			{
				instances.Add(service);
			}
			return instances.Count;
		}

		/// <summary>
		/// Tells whether another instance of the service's type was registered before this one.
		/// </summary>
		public bool HasBeenInstancedPreviously(IService service)
		{
			List<IService> instances;
			return _instances.TryGetValue(service.GetType(), out instances) && instances.Count > 0 && instances[0] != service;
		}

		public void Dispose()
		{
			_instances.Clear();
		}
	}
}
