using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TrainingManager
{
	/// <summary> Base class for all serializable TM clases </summary>
	[System.Serializable]
	public class TMObject
	{

	}

	/// <summary> Asset class to define fixed assets in the exercise </summary>
	[System.Serializable]
	public class TMAsset : TMObject
	{
		/// <summary> Unique ID </summary>
		[XmlAttribute("id")]
		public int Id { get; set; }

		/// <summary> Name of the prefab </summary>
		[XmlAttribute("name")]
		public string Name { get; set; }

		/// <summary> Name of the prefab </summary>
		[XmlAttribute("prefab")]
		public string Prefab { get; set; }

		/// <summary> Guid of the prefab </summary>
		[XmlAttribute("guid")]
		public string Guid { get; set; }

		/// <summary> Position of the prefab </summary>
		[XmlElement("position")]
		public Vector3 Position { get; set; }

		/// <summary> Angle of the prefab </summary>
		[XmlElement("angle")]
		public Vector3 Angle { get; set; }

		/// <summary> Size of the prefab </summary>
		[XmlElement("size")]
		public Vector3 Size { get; set; }

		/// <summary> Is the asset enabled </summary>
		[XmlAttribute("enabled")]
		public bool Enabled { get; set; }

		/// <summary> Is the asset vertical to the ground </summary>
		[XmlAttribute("vertical")]
		public bool Vertical { get; set; }

		/// <summary> Exercise scripts linked to this asset </summary>
		[XmlArray("scripts")]
		[XmlArrayItem("script", typeof(TMScript))]
		public List<TMScript> Scripts { get; set; } = new List<TMScript>();
	}

	/// <summary> Asset class to define fixed assets in the exercise </summary>
	[System.Serializable]
	public class TMLogSimAsset : TMObject
	{
		/// <summary> Unique ID </summary>
		[XmlAttribute("id")]
		public int Id { get; set; }

		/// <summary> Name of the prefab </summary>
		[XmlAttribute("name")]
		public string Name { get; set; }

		/// <summary> Name of the prefab </summary>
		[XmlAttribute("prefab")]
		public string Prefab { get; set; }

		/// <summary> Guid of the prefab </summary>
		[XmlAttribute("guid")]
		public string Guid { get; set; }

		/// <summary> Position of the prefab </summary>
		[XmlElement("position")]
		public Vector3 Position { get; set; }

		/// <summary> Angle of the prefab </summary>
		[XmlElement("angle")]
		public Vector3 Angle { get; set; }

		/// <summary> Size of the prefab </summary>
		[XmlElement("size")]
		public Vector3 Size { get; set; }

		/// <summary> Is the asset enabled </summary>
		[XmlAttribute("enabled")]
		public bool Enabled { get; set; }

		/// <summary> Is the asset vertical to the ground </summary>
		[XmlAttribute("vertical")]
		public bool Vertical { get; set; }

		/// <summary>
		/// Initialized here, as in TMAsset, so a new object, or one read from XML with no scripts
		/// element, holds an empty list rather than null. The XmlAttribute and XmlElement names
		/// above are the file format, so renaming them stops existing files from loading these
		/// fields.
		/// </summary>
		[XmlArray("scripts")]
		[XmlArrayItem("script", typeof(TMScript))]
		public List<TMScript> Scripts { get; set; } = new List<TMScript>();
	}

	/// <summary> Pallet class to define entities to push safely in the exercise </summary>
	[System.Serializable]
	public class TMPallet
	{
		/// <summary> Unique ID </summary>
		[XmlAttribute("id")]
		public int Id { get; set; }

		/// <summary> Name of the pallet </summary>
		[XmlAttribute("name")]
		public string Name { get; set; }

		/// <summary> Is the pallet enabled </summary>
		[XmlAttribute("enabled")]
		public bool Enabled { get; set; }

		/// <summary> Pallet type </summary>
		[XmlAttribute("type")]
		public int Type { get; set; }

		/// <summary> Pallet weight </summary>
		[XmlAttribute("weight")]
		public float Weight { get; set; }

		/// <summary> Pallet shader type, bubble ou glow </summary>
		[XmlAttribute("shaderType")]
		public int ShaderType { get; set; }

		/// <summary> Physics </summary>
		[XmlAttribute("physics")]
		public bool Physics { get; set; }

		/// <summary> Position of the pallet </summary>
		[XmlElement("position")]
		public Vector3 Position { get; set; }

		/// <summary> Angle of the pallet </summary>
		[XmlElement("angle")]
		public Vector3 Angle { get; set; }

		/// <summary> Scripts that will be executed in the Pallet Zone </summary>
		[XmlArray("scripts")]
		[XmlArrayItem("script", typeof(TMScript))]
		public List<TMScript> Scripts { get; set; } = new List<TMScript>();
	}

	/// <summary> Resource class to define resources to use as static assets </summary>
	[System.Serializable]
	public class TMResource
	{
		/// <summary> Unique ID </summary>
		[XmlAttribute("id")]
		public int Id { get; set; }

		/// <summary> Resource type </summary>
		[XmlAttribute("type")]
		public int Type { get; set; }

		/// <summary> Resource path </summary>
		[XmlAttribute("path")]
		public string Path { get; set; }

		/// <summary> Resource checksum </summary>
		[XmlAttribute("checksum")]
		public string Checksum { get; set; }

		/// <summary> Resource is inside the starting Item </summary>
		[XmlAttribute("startingitem")]
		public bool StartingItem { get; set; }

		/// <summary> Alias </summary>
		[XmlAttribute("alias")]
		public string Alias { get; set; }
	}

	/// <summary> Goal class to define completable exercise goals </summary>
	[System.Serializable]
	public class TMGoal
	{
		#region Properties
		/// <summary> Alias in the language nomenclature </summary>
		[XmlAttribute("alias")]
		public string Alias;//Language key

		/// <summary> Objective text (xml serialize not implemented) </summary>
		[XmlIgnore]
		public string Text;

		/// <summary> Repetitions </summary>
		[XmlAttribute("repetitions")]
		public int Repetitions { get; set; }
		#endregion

		#region Functions
		/// <summary> Constructor </summary>
		public TMGoal() { }

		/// <summary> Constructor </summary>
		/// <param name="goalAlias"> Alias </param>
		/// <param name="goalRepetitions"> Repetitions </param>
		public TMGoal(string goalAlias, int goalRepetitions)
		{
			// Alias is the language key that Text is resolved from. Text is XmlIgnore, so it is
			// never written to or read from the file and must be filled again after loading.
			Alias = goalAlias;
			// Stored as given; zero or negative counts are not rejected. The parameterless
			// constructor above is the one XmlSerializer uses.
			Repetitions = goalRepetitions;
		}
		#endregion
	}

	/// <summary> Infraction class to define evaluation mode infractions </summary>
	[System.Serializable]
	public class TMInfraction
	{
		#region Properties
		/// <summary> Unique ID </summary>
		[XmlAttribute("id")]
		public string Id { get; set; }

		/// <summary> Points lost if infraction is done </summary>
		[XmlAttribute("points")]
		public int Points { get; set; }
		#endregion

		#region Functions
		/// <summary> Constructor </summary>
		public TMInfraction() { }

		/// <summary> Constructor </summary>
		/// <param name="id"> Id </param>
		/// <param name="points"> Points </param>
		public TMInfraction(string id, int points)
		{
			// Id is compared with == in TmExercise, which is ordinal and case-sensitive, so "A1"
			// and "a1" are separate infractions.
			Id = id;
			// Stored as given, with no sign or range check.
			Points = points;
		}
		#endregion
	}
}
