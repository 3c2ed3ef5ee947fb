using System;							// Serializable
using System.IO;						// StringReader
using System.Xml;						// XmlReader
using System.Xml.Serialization;			// Serializable
using TellaDor.DB;						// ResultsParam
using System.Collections.Generic;		// Dictionary
using TellaDor.Services;

namespace TellaDor.Configuration
{
	/// <summary>
	/// Base de datos de parámetros de resultados. Usado para modificar lo valores de estos parámetros en PI.
	/// </summary>
	[Serializable]
	[XmlRoot("ResultsParamDB")]
	public class ResultDB
	{
		/// <summary>
		/// Only the list is created here. The lookup dictionary stays null until Refresh runs, so
		/// GetParamByID needs a prior Refresh.
		/// </summary>
		public ResultDB()
		{
			this._parameters = new List<ResultsParam>();
		}
		
		/// <summary>
		/// Parámetros, leidos del xml y guardados en un diccionario cuya clave es el identificador del parámetro para búsqueda veloz.
		/// </summary>
		private List<ResultsParam> _parameters;
		/// <summary>
		/// Index derived from _parameters by key. Every change to the list must be followed by
		/// Refresh or lookups go stale.
		/// </summary>
		private Dictionary<string, ResultsParam> _parametersDictionary;

		/// <summary>
		/// Funciones para buscar y obtener los parámetros.
		/// </summary>
		public ResultsParam GetParamByID(string id)
		{
			// Returns null for an unknown id instead of throwing.
			if (this._parametersDictionary.ContainsKey(id))
				return this._parametersDictionary[id];
			
			return null;
		}

		public void SaveOriginalValues()
		{
			foreach (ResultsParam param in this._parameters)
			{
				// Clone copies the array, so later replacing entries in Values does not alter
				// OriginalValues.
				param.OriginalValues = (ResultsParamValue[])param.Values.Clone();
			}
		}

		[UnityEngine.SerializeField, XmlArrayItem]
		public List<ResultsParam> Parameters { 
			get { return this._parameters; } 
			set { 
				this._parameters = value;
				// Replacing the list rebuilds the index so lookups match the new contents.
				Refresh();
			}
		}
		
		/// <summary>
		/// Devuelve todos los ResultsParamValutes (must be a diccionary) Para usar en la pestaña de PI
		/// </summary>
		public void GetAllLocalizedResultsParamValues(out Dictionary<string, ResultsParamValue> allParamValues, ILocalizationService localization)
		{
			allParamValues = new Dictionary<string, ResultsParamValue>();

			foreach (var param in this._parametersDictionary)
			{
				ResultsParamValue[] paramValues = param.Value.Values;

				for (int i = 0; i < paramValues.Length; i++)
				{
					// Add throws ArgumentException if two parameters share a value ID.
					allParamValues.Add(paramValues[i].ID, paramValues[i]);
				}
			}
		}

		/// <summary>
		/// Refreshes the dictionary.
		/// </summary>
		public void Refresh()
		{
			if (this._parametersDictionary == null)
				this._parametersDictionary = new Dictionary<string, ResultsParam>();
				
			this._parametersDictionary.Clear();
			
			foreach(ResultsParam param in _parameters)
			{
				// Add throws ArgumentException on a duplicate key, leaving the index partly
				// filled.
				_parametersDictionary.Add(param.key, param);
			}
		}
		
		public void AddParameter(ResultsParam p)
		{
			this._parameters.Add(p);
			Refresh();
		}
		
		public void RemoveParameter(ResultsParam p)
		{
			this._parameters.Remove(p);
			Refresh();
		}
		
		#region Configuration files functions.
		/// <summary>
		/// Loads the config file.
		/// </summary>
		/// <returns>The config file.</returns>
		/// <param name="configFilePath">Config file path.</param>
		public static ResultDB LoadConfigFile(string configFilePath)
		{
			// Prohibit rejects any DTD, and a null resolver stops external resources from being
			// fetched.
			XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

			// The editor reads plain XML. Builds read through Encryption, matching what
			// SaveConfigFile writes.
			if (UnityEngine.Application.isEditor)
			{
				FileStream stream = new FileStream(configFilePath, FileMode.Open);
				
				ResultDB db = ((ResultDB) new XmlSerializer(typeof(ResultDB)).Deserialize(XmlReader.Create(stream, settings)));
				// Deserialization may fill the list without calling the setter, so the index is
				// rebuilt explicitly.
				db.Refresh();
				stream.Close();
				return db;
			}

			StringReader sr = new StringReader(Encryption.ReadEncryptedFile_ToString(configFilePath));
			ResultDB result = ((ResultDB) new XmlSerializer(typeof(ResultDB)).Deserialize(XmlReader.Create(sr, settings)));
			result.Refresh();
			sr.Close();
			return result;
		}
		
		/// <summary>
		/// Saves the config file.
		/// </summary>
		/// <returns>The config file.</returns>
		/// <param name="db">Db.</param>
		/// <param name="configFilePath">Config file path.</param>
		public static void SaveConfigFile(ResultDB db, string configFilePath)
		{
			FileStream stream = new FileStream(configFilePath, FileMode.Create);
			
			XmlSerializer serializer = new XmlSerializer(typeof(ResultDB));
			serializer.Serialize(stream, db);

			stream.Flush();
			stream.Close();

			// Outside the editor the plain XML just written is encrypted in place at the same
			// path.
			if (!UnityEngine.Application.isEditor)
			{
				Encryption.CreateEncryptedFile(configFilePath, configFilePath);
			}
		}
		#endregion
	}
}
