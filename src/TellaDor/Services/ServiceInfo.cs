/*
 * Base description of one service for XML loading: a type name and implementation class name as
 * attributes, a lazy flag, and an abstract factory key that subclasses fill in. The runtime Type
 * is resolved from the type name only when first requested.
 */
using System;
using System.Xml.Serialization;

namespace TellaDor.Services
{
	/// <summary>
	/// Service definition
	/// + Service known type
	/// + Service implementation className
	/// </summary>
	public abstract class ServiceInfo
	{
		protected string m_stype;
		protected Type m_rtype;

		[XmlAttribute("type")]
		public string stype
		{
			get
			{
				return m_stype;
			}
			set
			{
				m_stype = value;
			}
		}

		[XmlAttribute]
		public string impl;

		[XmlIgnore]
		public Type rtype
		{
			get
			{
				if (m_rtype == null)
				{
					// Type.GetType returns null for a name it cannot resolve; a null is not
					// cached, so each later access tries again.
					m_rtype = Type.GetType(stype);
				}
				return m_rtype;
			}
		}

		[XmlAttribute]
		public bool lazy = false;

		public abstract string factoryKeyName
		{
			get;
		}

		public ServiceInfo()
		{

		}

		public ServiceInfo(string type, string impl)
		{
			this.stype = type;
			this.impl = impl;
		}

		public override string ToString()
		{
			return "ServiceInfo: [" + stype + "] impl [" + impl + "]";
		}
	}
}
