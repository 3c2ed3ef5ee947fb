/*
 * Service description bound to the prefab service factory, adding whether the entry is a reference
 * and which prefab path to load, both as XML attributes. The two three-argument constructors set
 * lazy differently: a reference entry is lazy with no path, a path entry is eager and not a
 * reference.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
	/// <summary>
	/// Prefab Service info
	/// </summary>
	public class PrefabServiceInfo : ServiceInfo
	{
		/// <summary>
		/// Returns the PrefabService factory to be associated with
		/// </summary>
		public override string factoryKeyName
		{
			get
			{
				return FactoryInfo.DEFAULT_PREFAB_FACTORY;
			}
		}

		[XmlAttribute]
		public bool isReference;

		[XmlAttribute]
		public string prefabPath;

		public PrefabServiceInfo() : base()
		{

		}

		public PrefabServiceInfo(string type, string impl) : base(type, impl)
		{

		}

		/// <summary>
		/// Sets lazy to true and clears prefabPath, so a reference entry never carries a path.
		/// </summary>
		public PrefabServiceInfo(string type, string impl, bool isReference) : base(type, impl)
		{
			this.isReference = isReference;
			prefabPath = null;
			this.lazy = true;
		}

		/// <summary>
		/// Sets lazy to false and isReference to false, so a path entry is built eagerly.
		/// </summary>
		public PrefabServiceInfo(string type, string impl, string prefabPath) : base(type, impl)
		{
			this.isReference = false;
			this.prefabPath = prefabPath;
			this.lazy = false;
		}

		public override string ToString()
		{
			return "PrefabServiceInfo: [" + stype + "] impl [" + impl + "] prefab [" + prefabPath + "] ref [" + isReference.ToString() + "]";
		}

	}
}
