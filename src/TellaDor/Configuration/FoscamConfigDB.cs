/*
 * Stores FoscamConfigParam entries from an XML file and finds them by key regardless of letter
 * case. Lookups use a dictionary built from the list. AddParameter and RemoveParameter discard it,
 * so the next GetParamByID rebuilds it from the current list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{    
    [Serializable]
    [XmlRoot("FoscamConfigDB")]
    public class FoscamConfigDB
    {
        private List<FoscamConfigParam> _parameters;
        private Dictionary<string, FoscamConfigParam> _parametersDictionary;
        public FoscamConfigDB()
        {
            // The dictionary is not created here. The first GetParamByID, or the Parameters setter
            // during deserialization, builds it.
            _parameters = new List<FoscamConfigParam>();
        }

        public FoscamConfigParam GetParamByID(string id)
        {
            if (_parametersDictionary == null)
            {
                _parametersDictionary = new Dictionary<string, FoscamConfigParam>();
                foreach (FoscamConfigParam param in _parameters)
                {
                    // Stored keys are lowercased and trimmed, so two keys that differ only in case
                    // or surrounding spaces make Dictionary.Add throw.
                    _parametersDictionary.Add(param.key.ToLower().Trim(), param);
                }
            }

            // The id is lowercased but not trimmed. With a stored key " Port ", "PORT" finds it,
            // but " port" does not.
            return _parametersDictionary.ContainsKey(id.ToLower())
                       ? _parametersDictionary[id.ToLower()]
                       : null;
        }

        [SerializeField]
        [XmlArrayItem]
        public FoscamConfigParam[] Parameters 
        {
            get
            {
                return _parameters.ToArray();
            }
            set
            {
                _parameters = value.ToList();

                if (_parametersDictionary == null)
                {
                    _parametersDictionary = new Dictionary<string, FoscamConfigParam>();
                }

                _parametersDictionary.Clear();

                foreach (FoscamConfigParam param in _parameters)
                {
                    _parametersDictionary.Add(param.key.ToLower().Trim(), param);
                }
            }
        }

        public void AddParameter(FoscamConfigParam p)
        {
            _parameters.Add(p);
            // Setting the dictionary to null forces a full rebuild on the next lookup.
            _parametersDictionary = null;
        }

        public void RemoveParameter(FoscamConfigParam p)
        {
            _parameters.Remove(p);
            _parametersDictionary = null;
        }

        public static FoscamConfigDB LoadConfigFile(string configFilePath)
        {
            if (!File.Exists(configFilePath))
            {
                // A missing file yields null instead of an exception, so Configuration's
                // FoscamConfigurationDB can be null even when IsPI is true.
                return null;
            }
            var stream = new FileStream(configFilePath, FileMode.Open);
            var configurationParamDB = (FoscamConfigDB)new XmlSerializer(typeof (FoscamConfigDB)).Deserialize(stream);
            stream.Close();

            return configurationParamDB;
        }

        public static void SaveConfigFile(FoscamConfigDB db, string configFilePath)
        {
            var stream = new FileStream(configFilePath, FileMode.Create);
            var objectSerializer = new XmlSerializer(typeof(FoscamConfigDB));
            objectSerializer.Serialize(stream, db);
            stream.Flush();
            stream.Close();
        }
    }
}
