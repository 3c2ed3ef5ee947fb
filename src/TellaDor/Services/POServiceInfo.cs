using System.Xml.Serialization;

namespace TellaDor.Services
{
	/// <summary>
	/// PO Service info
	/// </summary>
	public class POServiceInfo : ServiceInfo
	{
		/// <summary>
		/// Return the POService factory to be associated with
		/// </summary>
		public override string factoryKeyName
		{
			get
			{
				return FactoryInfo.DEFAULT_PO_FACTORY;
			}
		}

		/// <summary>
		/// XmlSerializer needs this constructor; lazy stays false unless the XML sets it.
		/// </summary>
		public POServiceInfo()
		{

		}

		public POServiceInfo(string type, string impl) : base(type, impl)
		{

		}


		public POServiceInfo(string type, string impl, bool lazy) : base(type, impl)
		{
			this.lazy = lazy;
		}

	}
}
