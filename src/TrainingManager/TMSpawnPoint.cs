using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TrainingManager
{
	/// <summary> Spawn point of the user vehicle in the exercise </summary>
	[System.Serializable]
	public class TMSpawnPoint : TMObject
	{
		/// <summary> Unique ID </summary>
		[XmlAttribute("id")]
		public int Id { get; set; }

		/// <summary> Name of the spawn point </summary>
		[XmlAttribute("name")]
		public string Name { get; set; }

		/// <summary> Position of the spawn point </summary>
		[XmlElement("position")]
		public Vector3 Position { get; set; }

		/// <summary> Angle of the spawn point </summary>
		[XmlElement("angle")]
		public Vector3 Angle { get; set; }

		/// <summary> Is the vehicle spawned here when the exercise starts </summary>
		[XmlAttribute("initial")]
		public bool InitialSpawnPoint { get; set; }

		/// <summary> Is the spawn point enabled </summary>
		[XmlAttribute("enabled")]
		public bool Enabled { get; set; }

		/// <summary> Exercise scripts linked to this spawn point </summary>
		[XmlArray("scripts")]
		[XmlArrayItem("script", typeof(TMScript))]
		public List<TMScript> Scripts { get; set; } = new List<TMScript>();
	}
}
