/*
 * Keeps a database of exercise parameters and their categories that round-trips through
 * XmlSerializer as an ExerciseParamDB document. Parameters live in a list plus a lookup dictionary
 * keyed by each parameter's key and alias. Every write to the Parameters property rebuilds that
 * dictionary from the list, including writes from AddParameter, RemoveParameter and
 * deserialization. LoadConfigFile and SaveConfigFile use plain XML in the Unity editor and go
 * through the Encryption helpers elsewhere.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TellaDor.Configuration;
using UnityEngine;

namespace TellaDor.Configuration
{
    [XmlRoot("ExerciseParamDB")]
    [Serializable]
    public class ParamDB
    {   
        private List<ExerciseParam> _parameters;
        private List<ParamCategory> _categories;
        /// <summary>
        /// Lookup by key or alias; it matches the list only after the Parameters setter has run
        /// over it.
        /// </summary>
        private Dictionary<string, ExerciseParam> _parametersDictionary;

        public ParamDB()
        {
            // Initialize lists
            _parameters = new List<ExerciseParam>();
            _categories = new List<ParamCategory>();
            _parametersDictionary = new Dictionary<string, ExerciseParam>();
        }
        public ExerciseParam GetParamByID(string id)
        {
            // Returns the stored instance itself, so edits through it change the database entry;
            // null when no key or alias matches.
            return _parametersDictionary.ContainsKey(id) ? _parametersDictionary[id] : null;
        }

        public ExerciseParam GetClonedParamByID(string id)
        {
            // Builds a new ExerciseParam from the stored entry's fields, taking Values from
            // ClonedValues, so the caller gets a separate object instead of the stored instance.
            return _parametersDictionary.ContainsKey(id) ? 
                new ExerciseParam(_parametersDictionary[id].key, 
                    _parametersDictionary[id].value,
                    _parametersDictionary[id].Title,
                    _parametersDictionary[id].Description)
                {
                    Category = _parametersDictionary[id].Category,
                    Alias = _parametersDictionary[id].Alias,
                    Values = _parametersDictionary[id].ClonedValues                    
                }
                : null;
        }

        [XmlArrayItem, SerializeField]
        public ExerciseParam[] Parameters
        {
            get { return _parameters.ToArray(); }
            set
            {
                _parameters = value.ToList();

                // Clear the dictionary in case one of the parameters has been updated
                if (_parametersDictionary == null)
                    _parametersDictionary = new Dictionary<string, ExerciseParam>();
                // Rebuilt from scratch so removed parameters leave no stale entries.
                _parametersDictionary.Clear();                
                
                foreach (var p in _parameters)
                {
                    // For duplicate keys the first parameter in the list wins.
                    if (!_parametersDictionary.ContainsKey(p.key))
                        _parametersDictionary.Add(p.key, p);
                    if (!string.IsNullOrEmpty(p.Alias))
                    {
                        // Aliases overwrite whatever is there, even another parameter's key: with
                        // A keyed "x" and B aliased "x", "x" resolves to B.
                        if (_parametersDictionary.ContainsKey(p.Alias))
                            _parametersDictionary[p.Alias] = p;
                        else
                            _parametersDictionary.Add(p.Alias, p);
                    }
                }
            }
        }
        
        [XmlArrayItem, SerializeField]
        public List<ParamCategory> Categories
        {
            get { return _categories; }
            set { _categories = value.ToList(); }
        }

        [XmlIgnore]
        public string[] StringCategories
        {
            get { return _categories.Select(x => x.Title).ToArray(); }
        }
        
        public void AddParameter(ExerciseParam p)
        {
            _parameters.Add(p);
            // Reassigning through the setter is what refreshes the dictionary; adding to the list
            // alone would leave the new key unresolvable.
            Parameters = _parameters.ToArray();
        }

        public void RemoveParameter(ExerciseParam p)
        {
            // List.Remove drops only the first matching entry; the setter then clears its key and
            // alias from lookups unless another entry still holds them.
            _parameters.Remove(p);
            Parameters = _parameters.ToArray();
        }

        public void AddCategory(ParamCategory category)
        {
            if (!_categories.Contains(category))
            {
                _categories.Add(category);
            }
        }

        public void RemoveCategory(ParamCategory category)
        {
            _categories.Remove(category);
        }

        public static ParamDB LoadConfigFile(string configFilePath)
        {            
            // The editor reads the file as plain XML; other builds read it as a string through
            // Encryption.ReadEncryptedFile_ToString, the counterpart of SaveConfigFile's
            // non-editor branch.
            if (Application.isEditor)
            {
                var fileStream = new FileStream(configFilePath, FileMode.Open);
                var settings = (ParamDB) new XmlSerializer(typeof(ParamDB)).Deserialize(fileStream);
                fileStream.Close();
                return settings;
            }

            var reader = new StringReader(Encryption.ReadEncryptedFile_ToString(configFilePath));
            var xml = (ParamDB) new XmlSerializer(typeof(ParamDB)).Deserialize(reader);
            reader.Close();
            return xml;
        }

        public static void SaveConfigFile(ParamDB db, string configFilePath)
        {
            // FileMode.Create truncates any existing file before the XML is written.
            var fileStream = new FileStream(configFilePath, FileMode.Create);
            new XmlSerializer(typeof(ParamDB)).Serialize(fileStream, db);
            fileStream.Flush();
            fileStream.Close();
            // Outside the editor the plain XML just written is passed to
            // Encryption.CreateEncryptedFile with the same path as source and target.
            if (!Application.isEditor)
                Encryption.CreateEncryptedFile(configFilePath, configFilePath);
        }
    }
}
