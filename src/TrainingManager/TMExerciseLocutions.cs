/*
 * Keeps an exercise's localized texts as a list of TMText entries identified by their Alias. It
 * offers add, remove, replace and lookup helpers, and writes the whole object to XML through
 * XmlSerializer, either as a file or as a string. The constructor runs Init to create the list.
 * Dispose nulls the list, so the instance helpers throw NullReferenceException until Init runs
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Zenject;

namespace TrainingManager
{
	public class TMExerciseLocutions : IDisposable
	{
		#region Properties
		[XmlArray("locutions")]
		[XmlArrayItem("locution")]
		public List<TMText> Locutions { get; set; }
		#endregion

		#region Functions
		/// <summary> Constructor loaded trough Zenject Dependency injection </summary>
		[Inject]
		public TMExerciseLocutions()
		{
			Init();
		}

		public void Init()
		{
			Locutions = new List<TMText>();
		}

		public bool LoadExercise(string path)
		{
			return false;
		}

		public bool AddLocution(TMText locution) 
		{
			return Locutions.AddWithCheck(locution);
		}

		public bool RemoveLocution(TMText locution)
		{
			return Locutions.RemoveWithCheck(locution);
		}

		public bool RemoveLocution(string alias)
		{
			TMText a = GetLocution (alias);
			// An alias with no match gives null, so Remove receives null; in a list without null
			// entries that changes nothing and returns false.
			return Locutions.Remove(a);
		}

		public void ModifyLocution(TMText locution)
		{
			// Replaces by alias: the old entry with that alias is dropped and the new one
			// appended, so the entry moves to the end of the list.
			RemoveLocution(locution.Alias);
			AddLocution(locution);
		}

		public TMText GetLocution(string alias)
		{
			TMText a = null;
			// The a == null condition ends the loop at the first matching alias; when no alias
			// matches, the method returns null.
			for (int i = 0; i < Locutions.Count && a == null; i++)
			{
				if (Locutions[i].Alias == alias) a = Locutions[i];
			}

			return a;
		}

		public Dictionary<string,string> GetLocutionsDictionary()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();

			foreach (TMText i in Locutions)
			{
				// Dictionary.Add throws ArgumentException on a repeated alias and
				// ArgumentNullException on a null one, so aliases must be unique and set.
				d.Add(i.Alias, i.Text);
			}

			return d;
		}

		/// <summary> Deletes all data </summary>
		public void Dispose()
		{
			Locutions.Clear();

			Locutions = null;
		}

		/// <summary> Writes the Exercise object onto the entered path </summary>
		/// <param name="db"> Exercise to save</param>
		/// <param name="configFilePath"> Path</param>
		public static void SaveFile(TMExerciseLocutions db, string configFilePath)
		{
			// Any existing file at the path is deleted before the stream opens, so the new XML
			// never mixes with old content.
			if (File.Exists(configFilePath)) File.Delete(configFilePath);

			var fs = new FileStream(configFilePath, FileMode.OpenOrCreate);
			var ser = new XmlSerializer(typeof(TMExerciseLocutions));
			ser.Serialize(fs, db);
			fs.Flush();
			fs.Close();
		}

		/// <summary> Converts the Exercise object to a string </summary>
		/// <param name="exerciseLocutions"> Exercise to save</param>
		public static string ToXml(TMExerciseLocutions exerciseLocutions)
		{
			var ser = new XmlSerializer(exerciseLocutions.GetType());
			using (StringWriter sw = new StringWriter())
			{
				ser.Serialize(sw, exerciseLocutions);
				return sw.ToString();
			}
		}
		#endregion
	}
}
