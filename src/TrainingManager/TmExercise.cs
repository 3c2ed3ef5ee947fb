/*
 * Holds one whole exercise in memory: spawn points, placed assets, log-sim assets, triggers,
 * pallets, scripts, goals, infractions, resources and routes. XmlSerializer turns it into XML,
 * either written to a file or returned as a string. Each kind of entry has add, remove and get
 * helpers, and most kinds also have a modify helper. Lookups scan the list and return the first
 * entry whose Id (Alias for goals) matches, or null when none does. The constructor runs Init to
 * create the lists; after Dispose, helpers on nulled lists throw until Init runs again.
 */
using RouteCreator;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Zenject;

namespace TrainingManager
{
	/// <summary>
	/// XmlSerializer uses the public parameterless constructor, which also runs Init, so a
	/// deserialized exercise starts from empty lists before the XML content is read in.
	/// </summary>
	public class TmExercise : IDisposable
	{
		#region Properties
		[XmlArray("spawnpoints")]
		[XmlArrayItem("spawnpoint")]
		public List<TMSpawnPoint> SpawnPoints { get; set; }

		[XmlArray("assets")]
		[XmlArrayItem("asset")]
		public List<TMAsset> Assets { get; set; }

		[XmlArray("logSimAssets")]
		[XmlArrayItem("logSimAsset")]
		public List<TMLogSimAsset> LogSimAssets { get; set; }

		[XmlArray("triggers")]
		[XmlArrayItem("trigger")]
		public List<TMTrigger> Triggers { get; set; }

		[XmlArray("pallets")]
		[XmlArrayItem("pallet")]
		public List<TMPallet> Pallets { get; set; }

		/// <summary>
		/// RuntimeScripts and UserVehicleScripts both use &lt;script&gt; items; only their
		/// container elements, runtime and uservehicle, keep them apart in the XML.
		/// </summary>
		[XmlArray("runtime")]
		[XmlArrayItem("script")]
		public List<TMScript> RuntimeScripts { get; set; }

		[XmlArray("uservehicle")]
		[XmlArrayItem("script")]
		public List<TMScript> UserVehicleScripts { get; set; }

		[XmlArray("goals")]
		[XmlArrayItem("goal")]
		public List<TMGoal> Goals { get; set; }

		[XmlArray("infractions")]
		[XmlArrayItem("infraction")]
		public List<TMInfraction> Infractions { get; set; }

		//Evaluation Mode
		/// <summary> Flag to set the objectives mode </summary>
		[XmlAttribute("evalModeObjetives")]
		public bool EvaluationModeObjetives { get; set; }

		/// <summary> Flag to set the points mode </summary>
		[XmlAttribute("evalModePoints")]
		public bool EvaluationModePoints { get; set; }

		/// <summary> Flag to set the evaluation mode </summary>
		[XmlAttribute("evalModeEvaluation")]
		public bool EvaluationModeEvaluation { get; set; }

		/// <summary>
		/// These attributes, like the evaluation-mode flags, are written on the root element of the
		/// saved XML.
		/// </summary>
		[XmlAttribute("product")]
		public string Product { get; set; }

		[XmlAttribute("country")]
		public string Country { get; set; }

		[XmlAttribute("language")]
		public string Language { get; set; }

		[XmlAttribute("totalLicensePoints")]
		public int TotalLicensePoints { get; set; }

		[XmlArray("resources")]
		[XmlArrayItem("resource")]
		public List<TMResource> Resources { get; set; }

		/// <summary>
		/// With no Xml attribute, Routes is written as a child element named after the property.
		/// </summary>
		public Routes Routes { get; set; }

		[XmlArray("freeRoutes")]
		[XmlArrayItem("freeRoute")]
		public List<FreeRouteController> FreeRoutes { get; set; }

		[XmlArray("circuitLines")]
		[XmlArrayItem("circuitLine")]
		public List<CircuitLineController> CircuitLines { get; set; }
		#endregion

		#region Functions
		/// <summary> Constructor loaded trough Zenject Dependency injection </summary>
		[Inject]
		public TmExercise ()
		{
			Init();
		}

		/// <summary>
		/// Replaces every list with a new empty one and Routes with a new instance; calling it on a
		/// filled exercise drops the current content without clearing the old objects.
		/// </summary>
		public void Init ()
		{
			SpawnPoints = new List<TMSpawnPoint>();
			Assets = new List<TMAsset>();
			LogSimAssets = new List<TMLogSimAsset>();
			Triggers = new List<TMTrigger>();
			Pallets = new List<TMPallet>();
			UserVehicleScripts = new List<TMScript>();
			RuntimeScripts = new List<TMScript>();
			Resources = new List<TMResource>();
			Goals = new List<TMGoal>();
			Infractions = new List<TMInfraction>();
			Routes = new Routes();
			FreeRoutes = new List<FreeRouteController>();
			CircuitLines = new List<CircuitLineController>();
		}

		public bool LoadExercise (string path)
		{
			return false;
		}

		/// <summary> Adds a list of Goals to the current list of goals (For UI access) </summary>
		/// <param name="goals"> List of goals </param>
		public void AddGoals(List<TMGoal> goals)
		{
			// Despite its summary, this replaces rather than appends. The old list object is
			// emptied, which also empties it for any other holder of that reference. Goals then
			// becomes a copy, so later changes to the argument list don't reach it.
			Goals?.Clear();
			Goals = null;

			Goals = new List<TMGoal>(goals);
		}

		/// <summary>Adds a goal to the current list of goals</summary>
		/// <param name="goal"> Goal to add</param>
		public void AddGoal(TMGoal goal)
		{
			// Works as an upsert keyed by Alias: if Goals holds alias "a" with 2 repetitions,
			// AddGoal(new TMGoal("a", 5)) sets that entry to 5 and returns, so the count stays the
			// same and the new object is not stored.
			foreach(TMGoal g in Goals)
			{
				if(g.Alias == goal.Alias)
				{
					g.Repetitions = goal.Repetitions;
					return;
				}
			}
			Goals.Add(goal);
		}

		/// <summary>Removes a goal from the list of goals</summary>
		/// <param name="alias"> Goal to delete</param>
		public void RemoveGoal(string alias)
		{
			// Removes only the first goal with this alias; AddGoals copies its input without
			// checking aliases, so a later duplicate can remain.
			TMGoal g = Goals.FirstOrDefault(x => x.Alias == alias);
			if (ObjectUtil.IsNotNull(g)) Goals.Remove(g);
		}

		/// <summary>Gets a goal from the current list of goals</summary>
		/// <param name="alias"> Goal to get</param>
		public TMGoal GetGoal(string alias)
		{
			TMGoal a = null;
			// The a == null condition stops the scan at the first match; the other Get methods
			// below use the same first-match scan and return null when nothing matches.
			for (int i = 0; i < Goals.Count && a == null; i++)
			{
				if (Goals[i].Alias == alias) a = Goals[i];
			}

			return a;
		}

		/// <summary>Adds an infraction to the current list of infractions</summary>
		/// <param name="infraction"> Infraction to add</param>
		public void AddInfraction(TMInfraction infraction)
		{
			// Same upsert as AddGoal, keyed by Id and updating only Points on an existing entry.
			foreach (TMInfraction i in Infractions)
			{
				if (i.Id == infraction.Id)
				{
					i.Points = infraction.Points;
					return;
				}
			}
			Infractions.Add(infraction);
		}

		/// <summary>Removes an infraction from the list of infractions</summary>
		/// <param name="id"> Infraction to delete</param>
		public void RemoveInfraction(string id)
		{
			// Only the first infraction with this Id is removed.
			TMInfraction i = Infractions.FirstOrDefault(x => x.Id == id);
			if (ObjectUtil.IsNotNull(i)) Infractions.Remove(i);
		}

		/// <summary>Gets a infraction from the current list of infractions</summary>
		/// <param name="id"> Infraction to get</param>
		public TMInfraction GetInfraction(string id)
		{
			TMInfraction a = null;
			for (int i = 0; i < Infractions.Count && a == null; i++)
			{
				if (Infractions[i].Id == id) a = Infractions[i];
			}

			return a;
		}

		public bool AddSpawnPoint (TMSpawnPoint spawnPoint)
		{
			// Adding and removing go through the AddWithCheck and RemoveWithCheck list helpers,
			// and their result is passed back to the caller.
			return SpawnPoints.AddWithCheck(spawnPoint);
		}

		public bool RemoveSpawnPoint (TMSpawnPoint spawnPoint)
		{
			return SpawnPoints.RemoveWithCheck(spawnPoint);
		}

		public bool RemoveSpawnPoint (int spawnpointId)
		{
			// An unknown id gives null here, and that null is what RemoveWithCheck receives.
			TMSpawnPoint a = GetSpawnPoint(spawnpointId);

			return SpawnPoints.RemoveWithCheck(a);
		}

		public void ModifySpawnPoint (TMSpawnPoint source, TMSpawnPoint destination)
		{
			// Copies field by field onto the existing destination, so references to it stay valid.
			// Destination also takes source's Id, and Scripts is assigned by reference, so both
			// objects then share one script list.
			destination.Id = source.Id;
			destination.Name = source.Name;
			destination.Position = source.Position;
			destination.Angle = source.Angle;
			destination.InitialSpawnPoint = source.InitialSpawnPoint;
			destination.Enabled = source.Enabled;
			destination.Scripts = source.Scripts;
		}

		public TMSpawnPoint GetSpawnPoint (int spawnpointId)
		{
			TMSpawnPoint a = null;
			for (int i = 0; i < SpawnPoints.Count && a == null; i++)
			{
				if (SpawnPoints[i].Id == spawnpointId) a = SpawnPoints[i];
			}

			return a;
		}

		public TMSpawnPoint GetInitialSpawnPoint ()
		{
			// Returns the first spawn point flagged as initial, or null when none is; a later
			// flagged one is never returned.
			foreach (TMSpawnPoint s in SpawnPoints)
			{
				if (s.InitialSpawnPoint) return s;
			}

			return null;
		}

		public bool AddAsset (TMAsset asset)
		{
			return Assets.AddWithCheck(asset);
		}

		public bool RemoveAsset (TMAsset asset)
		{
			return Assets.RemoveWithCheck(asset);
		}

		public bool RemoveAsset (int assetId)
		{
			TMAsset a = GetAsset(assetId);

			return Assets.RemoveWithCheck(a);
		}

		public void ModifyAsset (TMAsset source, TMAsset destination)
		{
			// Same field-by-field copy as ModifySpawnPoint, including the shared Scripts list.
			destination.Id = source.Id;
			destination.Name = source.Name;
			destination.Prefab = source.Prefab;
			destination.Guid = source.Guid;
			destination.Position = source.Position;
			destination.Angle = source.Angle;
			destination.Size = source.Size;
			destination.Enabled = source.Enabled;
			destination.Scripts = source.Scripts;
		}

		public TMAsset GetAsset (int assetId)
		{
			TMAsset a = null;
			for (int i = 0; i < Assets.Count && a == null; i++)
			{
				if (Assets[i].Id == assetId) a = Assets[i];
			}

			return a;
		}

		public bool AddLogSimAsset(TMLogSimAsset logSimAsset)
		{
			return LogSimAssets.AddWithCheck(logSimAsset);
		}

		public bool RemoveLogSimAsset(TMLogSimAsset logSimAsset)
		{
			return LogSimAssets.RemoveWithCheck(logSimAsset);
		}

		public bool RemoveLogSimAsset(int logSimAssetId)
		{
			TMLogSimAsset a = GetLogSimAsset(logSimAssetId);

			return LogSimAssets.RemoveWithCheck(a);
		}

		public void ModifyLogSimAsset(TMLogSimAsset source, TMLogSimAsset destination)
		{
			destination.Id = source.Id;
			destination.Name = source.Name;
			destination.Prefab = source.Prefab;
			destination.Guid = source.Guid;
			destination.Position = source.Position;
			destination.Angle = source.Angle;
			destination.Size = source.Size;
			destination.Enabled = source.Enabled;
			destination.Scripts = source.Scripts;
		}

		public TMLogSimAsset GetLogSimAsset(int logSimAssetId)
		{
			TMLogSimAsset a = null;
			for (int i = 0; i < LogSimAssets.Count && a == null; i++)
			{
				if (LogSimAssets[i].Id == logSimAssetId) a = LogSimAssets[i];
			}

			return a;
		}

		public bool AddTrigger (TMTrigger trigger)
		{
			return Triggers.AddWithCheck(trigger);
		}

		public void ModifyTrigger (TMTrigger source, TMTrigger destination)
		{
			// Same copy pattern, with HaloType carried over as well.
			destination.Id = source.Id;
			destination.Name = source.Name;
			destination.Position = source.Position;
			destination.Angle = source.Angle;
			destination.Size = source.Size;
			destination.Enabled = source.Enabled;
			destination.HaloType = source.HaloType;
			destination.Scripts = source.Scripts;
		}

		public bool RemoveTrigger (TMTrigger trigger)
		{
			return Triggers.RemoveWithCheck(trigger);
		}

		public bool RemoveTrigger (int triggerId)
		{
			TMTrigger a = GetTrigger(triggerId);

			return Triggers.RemoveWithCheck(a);
		}

		public TMTrigger GetTrigger (int triggerId)
		{
			TMTrigger a = null;
			for (int i = 0; i < Triggers.Count && a == null; i++)
			{
				if (Triggers[i].Id == triggerId) a = Triggers[i];
			}

			return a;
		}

		public bool AddPallet(TMPallet pallet)
		{
			return Pallets.AddWithCheck(pallet);
		}

		public void ModifyPallet(TMPallet source, TMPallet destination)
		{
			// Same copy pattern, carrying the pallet's type, weight, shader type and physics flag.
			destination.Id = source.Id;
			destination.Name = source.Name;
			destination.Position = source.Position;
			destination.Angle = source.Angle;
			destination.Enabled = source.Enabled;
			destination.Type = source.Type;
			destination.Weight = source.Weight;
			destination.ShaderType = source.ShaderType;
			destination.Physics = source.Physics;
			destination.Scripts = source.Scripts;
		}

		public bool RemovePallet(int palletId)
		{
			TMPallet a = GetPallet(palletId);

			return Pallets.RemoveWithCheck(a);
		}

		public TMPallet GetPallet(int palletId)
		{
			TMPallet a = null;
			for (int i = 0; i < Pallets.Count && a == null; i++)
			{
				if (Pallets[i].Id == palletId) a = Pallets[i];
			}

			return a;
		}

		public bool AddResource(TMResource resource)
		{
			return Resources.AddWithCheck(resource);
		}

		public bool RemoveResource(TMResource resource)
		{
			return Resources.RemoveWithCheck(resource);
		}

		public bool RemoveResource(int resourceId)
		{
			TMResource a = GetResource(resourceId);

			return Resources.RemoveWithCheck(a);
		}

		public TMResource RemoveUniqueResource(int type) 
		{
			// Removes and returns only the first resource of the given type, or null. With types
			// [2, 5, 2] and type 2, the first entry is removed and the later type-2 entry stays.
			TMResource a = Resources.FirstOrDefault(res => res.Type == type);
			if (ObjectUtil.IsNotNull(a)) Resources.RemoveWithCheck(a);

			return a;
		}

		public TMResource GetResource(int resourceId)
		{
			TMResource a = null;
			for (int i = 0; i < Resources.Count && a == null; i++)
			{
				if (Resources[i].Id == resourceId) a = Resources[i];
			}

			return a;
		}

		/// <summary> Deletes all data </summary>
		public void Dispose ()
		{
			// Clearing before nulling also empties these list objects for any other holder.
			// LogSimAssets is cleared but kept, and Pallets, Goals and Infractions are left as
			// they are.
			SpawnPoints.Clear();
			Assets.Clear();
			LogSimAssets.Clear();
			Triggers.Clear();
			RuntimeScripts.Clear();
			UserVehicleScripts.Clear();
			Resources.Clear();
			Routes.Clear();
			FreeRoutes.Clear();
			CircuitLines.Clear();

			// After this, helpers that touch a nulled list throw NullReferenceException until Init
			// runs again.
			SpawnPoints = null;
			Assets = null;
			Triggers = null;
			RuntimeScripts = null;
			UserVehicleScripts = null;
			Resources = null;
			Routes = null;
			FreeRoutes = null;
			CircuitLines = null;
		}

		/// <summary> Writes the Exercise object onto the entered path </summary>
		/// <param name="db"> Exercise to save</param>
		/// <param name="configFilePath"> Path</param>
		public static void SaveFile (TmExercise db, string configFilePath)
		{
			// FileMode.Create truncates any existing file at the path, so the saved XML fully
			// replaces it.
			var fs = new FileStream(configFilePath, FileMode.Create);
			// The serializer is built for TmExercise itself, whereas ToXml builds it from the
			// runtime type of its argument.
			var ser = new XmlSerializer(typeof(TmExercise));
			ser.Serialize(fs, db);
			fs.Flush();
			fs.Close();
		}

		/// <summary> Converts the Exercise object to a string </summary>
		/// <param name="exercise"> Exercise to save</param>
		public static string ToXml(TmExercise exercise)
		{
			// GetType() is called on the argument, so a null exercise throws
			// NullReferenceException before anything is written.
			var ser = new XmlSerializer(exercise.GetType());
			using (StringWriter sw = new StringWriter()) {
				ser.Serialize(sw, exercise);
				return sw.ToString();
			}
		}
		#endregion
	}
}
