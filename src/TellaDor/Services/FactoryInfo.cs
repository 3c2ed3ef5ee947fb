using System.Xml.Serialization;

namespace TellaDor.Services
{
	/// <summary>
	/// Service factory definition 
	/// + Service factory identifier
	/// + Service factory implementation class name
	/// </summary>
	public class FactoryInfo
	{
		/// <summary>
		/// Name of the service factory to inflate POService
		/// </summary>
		public const string DEFAULT_PO_FACTORY = "TellaDor.Services.IPOServiceFactory";
		/// <summary>
		/// Name of the service factory to inflate PrefabService
		/// </summary>
		public const string DEFAULT_PREFAB_FACTORY = "TellaDor.Services.IPrefabServiceFactory";

		/// <summary>
		/// Service factory identifier
		/// </summary>
		[XmlAttribute]
		public string factoryId;
		/// <summary>
		/// Service factory className to be instanced
		/// </summary>
		[XmlAttribute]
		public string factoryImpl;

		/// <summary>
		/// XmlSerializer needs this parameterless constructor to build factory entries from the
		/// product declaration; both fields then come from XML attributes.
		/// </summary>
		public FactoryInfo()
		{			
		}

		public FactoryInfo(string factoryId, string factoryImpl)
		{
			this.factoryId = factoryId;
			this.factoryImpl = factoryImpl;		
		}
	}
}
