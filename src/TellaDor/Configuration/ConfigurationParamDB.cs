/*
 * XML-backed collection of ConfigurationParam entries. It keeps them both as an ordered list, used
 * for serialization, and as a key-indexed dictionary, used for lookup. XmlSerializer assigns the
 * Parameters array through its setter, which rebuilds the dictionary. AddParameter and
 * RemoveParameter update both structures in place. The editor reads and writes plain XML, while
 * builds go through Encryption.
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
    [XmlRoot("ConfigurationParamDB")]
    public class ConfigurationParamDB
    {
        private List<ConfigurationParam> _parameters;
        private Dictionary<string, ConfigurationParam> _parametersDictionary;
        public ConfigurationParamDB()
        {
            _parameters = new List<ConfigurationParam>();
            _parametersDictionary = new Dictionary<string, ConfigurationParam>();
        }

        public ConfigurationParam GetParamByID(string id)
        {
            // An unknown id returns null rather than throwing.
            if (_parametersDictionary.ContainsKey(id)){
            
                return _parametersDictionary[id];

            }

            return null;
        }

        /// <summary>
        /// [CAUTION] UNIQUE PARAMS, NOT COPIED
        /// </summary>
        public ConfigurationParam GetClonedParamByID(string id)
        {
            if (_parametersDictionary.ContainsKey(id))
            {
                // Builds a new instance from the stored entry's key, value, Title and Description,
                // and sets Values from its ClonedValues. Assigning fields on the result therefore
                // leaves the stored entry's fields as they were.
                return new ConfigurationParam(_parametersDictionary[id].key, _parametersDictionary[id].value, _parametersDictionary[id].Title, _parametersDictionary[id].Description) {
                    Values = _parametersDictionary[id].ClonedValues
                };
            }
            return null;
        }

        [SerializeField]
        [XmlArrayItem]
        public ConfigurationParam[] Parameters
        {
            get
            {
                return _parameters.ToArray();
            }
            set
            {
                // The list takes the incoming entries and the dictionary is rebuilt to match,
                // replacing anything set before.
                _parameters = value.ToList();

                if (_parametersDictionary == null)
                {
                    _parametersDictionary = new Dictionary<string, ConfigurationParam>();
                }

                _parametersDictionary.Clear();

                foreach (ConfigurationParam param in _parameters)
                {
                    // Dictionary.Add throws ArgumentException when two parameters share a key, so
                    // a file with duplicate keys fails to load.
                    _parametersDictionary.Add(param.key, param);
                }
            }
        }

        public void AddParameter(ConfigurationParam p)
        {
            _parameters.Add(p);
            // The indexer overwrites an existing key. A second parameter with the same key is kept
            // in the list alongside the first, and lookups then return the newer one.
            _parametersDictionary[p.key] = p;
        }

        public void RemoveParameter(ConfigurationParam p)
        {
            _parameters.Remove(p);
            ConfigurationParam existing;
            // The dictionary entry is removed only if it is this exact instance. Removing an older
            // duplicate therefore leaves lookups pointing at the newer one.
            if (_parametersDictionary.TryGetValue(p.key, out existing) && existing == p)
            {
                _parametersDictionary.Remove(p.key);
            }
        }

        public static ConfigurationParamDB LoadConfigFile(string configFilePath)
        {
            if (Application.isEditor)
            {
                var stream = new FileStream(configFilePath, FileMode.Open);
                var configurationParamDB = (ConfigurationParamDB)new XmlSerializer(typeof(ConfigurationParamDB)).Deserialize(stream);
                stream.Close();

                return configurationParamDB;
            }
            else
            {
                // Outside the editor, the file is decrypted to a string first and that string is
                // deserialized.
                var streamReader = new StringReader(Encryption.ReadEncryptedFile_ToString(configFilePath));
                var configurationParamDB = (ConfigurationParamDB)new XmlSerializer(typeof(ConfigurationParamDB)).Deserialize(streamReader);
                streamReader.Close();

                return configurationParamDB;
            }
        }

        public static void SaveConfigFile(ConfigurationParamDB db, string configFilePath)
        {
            var stream = new FileStream(configFilePath, FileMode.Create);
            var objectSerializer = new XmlSerializer(typeof(ConfigurationParamDB));
            objectSerializer.Serialize(stream, db);
            stream.Flush();
            stream.Close();

            if (!Application.isEditor)
            {
                // Outside the editor, the plain XML just written is passed to CreateEncryptedFile
                // with the same path as both source and destination.
                Encryption.CreateEncryptedFile(configFilePath, configFilePath);
            }
        }
    }
}
