/*
 * Loads, saves and applies a product description that lists Zenject container bindings in XML
 * under a product root. The bindings array is polymorphic: each XmlArrayItem maps an element named
 * after one of the four definition classes to that class, so a new definition type must be added
 * there to be read or written. After loading, each definition's Bind registers a single instance
 * in a DiContainer, turning type names into types at run time with Type.GetType.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Zenject;

namespace TellaDor.Configuration
{
	[XmlRoot("product")]
	public class ProductConfiguration
	{
		[XmlArrayItem(Type = typeof(ToSingleBindingDefinition))]
		[XmlArrayItem(Type = typeof(ToSinglePrefabBindingDefinition))]
		[XmlArrayItem(Type = typeof(InterfaceToSingleBindingDefinition))]
		[XmlArrayItem(Type = typeof(InterfaceToSinglePrefabBindingDefinition))]
		public IBindingDefinition[] bindings;

		public static ProductConfiguration Load(string path)
		{
			FileStream stream = new FileStream(path, FileMode.Open);
			ProductConfiguration configuration = (ProductConfiguration)new XmlSerializer(typeof(ProductConfiguration)).Deserialize(stream);
			stream.Close();
			return configuration;
		}

		public static void Save(string path, ProductConfiguration product)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ProductConfiguration));
			TextWriter writer = new StreamWriter(path);
			serializer.Serialize(writer, product);
			writer.Flush();
			writer.Close();
		}
	};

	/// <summary>
	/// Binds the concrete type to itself as a single instance, optionally under identifier;
	/// implementationType must be a name Type.GetType can resolve, assembly-qualified for types
	/// outside this assembly and mscorlib, because an unresolved name yields null.
	/// </summary>
	public class ToSingleBindingDefinition : IBindingDefinition
	{
		[XmlAttribute]
		public string identifier;

		[XmlAttribute]
		public string implementationType;

		[XmlAttribute]
		public bool resolve;

		public virtual void Bind(DiContainer container)
		{
			if (string.IsNullOrEmpty(identifier))
				container.Bind(System.Type.GetType(implementationType)).AsSingle();
			else
				container.Bind(System.Type.GetType(implementationType)).WithId(identifier).AsSingle();
		}
	}


	public class ToSinglePrefabBindingDefinition : ToSingleBindingDefinition
	{
		[XmlAttribute]
		public string prefab;

		public override void Bind(DiContainer container)
		{
			System.Type type = System.Type.GetType(implementationType);

			// Same as the base binding, except that the single instance is created from the prefab
			// found at the Resources path given in prefab.
			if (string.IsNullOrEmpty(identifier))
				container.Bind(type).FromPrefabResource(prefab).AsSingle();
			else
				container.Bind(type).WithId(identifier).FromPrefabResource(prefab).AsSingle();
		}
	}

	public class InterfaceToSingleBindingDefinition : ToSingleBindingDefinition
	{
		[XmlAttribute]
		public string interfaceType;

		public override void Bind(DiContainer container)
		{
			System.Type interfaceDef = System.Type.GetType(interfaceType);
			System.Type implementationDef = System.Type.GetType(implementationType);

			// Consumers ask for interfaceType and receive the single implementationType instance.
			if (string.IsNullOrEmpty(identifier))
				container.Bind(interfaceDef).To(implementationDef).AsSingle();
			else
				container.Bind(interfaceDef).WithId(identifier).To(implementationDef).AsSingle();
		}
	}

	public class InterfaceToSinglePrefabBindingDefinition : ToSinglePrefabBindingDefinition
	{
		[XmlAttribute]
		public string interfaceType;

		public override void Bind(DiContainer container)
		{
			System.Type interfaceDef = System.Type.GetType(interfaceType);
			System.Type implementationDef = System.Type.GetType(implementationType);

			// An empty identifier is rejected here with an SMKException rather than bound without
			// an id.
			if (string.IsNullOrEmpty(identifier))
				throw new TellaDor.Exceptions.SMKException(TellaDor.Exceptions.ExceptionType.WARNING, TellaDor.ErrorCode.ERR_PRODUCT_CONFIGURATION_NOT_FOUND, "Identifier for InterfaceToSinglePrefabBindingDefinition cannot be null");
			else
				container.Bind(interfaceDef).WithId(identifier).To(implementationDef).FromPrefabResource(prefab).AsSingle();
		}
	}
}
