/*
 * Stores a list of HMonitor entries under the XML root MonitorsDB, with an id-keyed dictionary for
 * lookups. LoadConfigFile reads the list from a file, or builds a default list when the file is
 * missing. SaveConfigFile writes the list back. The dictionary is rebuilt on each Monitors
 * assignment, or built lazily on the first GetMonitorByID call.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    [XmlRoot("MonitorsDB")]
    [System.Serializable]
    public class HMonitorContainer
    {
        
        /// <summary>
        /// No constructor fills this dictionary. Once built, it reflects the list as it stood at
        /// that moment, so monitors added later to the list returned by Monitors are not found.
        /// </summary>
        private Dictionary<string, HMonitor> _monitorsConfiguration;

        private List<HMonitor> _monitors;

        [XmlArrayItem]
        [SerializeField]
        public List<HMonitor> Monitors
        {
            get { return _monitors; }
            // Rebuilds the lookup from the new list. Ids must be unique and non-null, because
            // Dictionary.Add throws on a duplicate or null key. Assigning a null list throws in
            // the loop.
            set
            {
                _monitors = value;
                
                if (_monitorsConfiguration == null)
                {
                    _monitorsConfiguration = new Dictionary<string, HMonitor>();
                }
                
                _monitorsConfiguration.Clear();
                foreach (HMonitor hMonitor in _monitors)
                {
                   _monitorsConfiguration.Add(hMonitor.id, hMonitor); 
                }
            }
        }

        public HMonitorContainer()
        {
            _monitors = new List<HMonitor>();
        }

        /// <summary>
        /// Creates monitors with ids counting up from "0": numMonitors 3 gives "0", "1" and "2",
        /// and zero or a negative number gives an empty list.
        /// </summary>
        public HMonitorContainer(int numMonitors)
        {
            _monitors = new List<HMonitor>();
            
            for (int i = 0; i < numMonitors; i++)
            {
                _monitors.Add(new HMonitor(i.ToString()));
            }
        }

        public HMonitor GetMonitorByID(string id)
        {
            if (_monitorsConfiguration == null)
            {
                Monitors = _monitors;
            }

            if (_monitorsConfiguration.ContainsKey(id))
            {
                return _monitorsConfiguration[id];
            }

            return null;
        }
        
        /// <summary>
        /// numMonitors is used only when the file is missing. The reader prohibits DTDs and has no
        /// resolver, so a file that declares a DTD fails to load with an exception.
        /// </summary>
        public static HMonitorContainer LoadConfigFile(string configFilePath, int numMonitors)
        {
            HMonitorContainer config;
            
            if (File.Exists(configFilePath))
            {
                FileStream file = new FileStream(configFilePath, FileMode.Open);
                XmlSerializer serializer = new XmlSerializer(typeof(HMonitorContainer));
                XmlReader reader = XmlReader.Create(file, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
                config = (HMonitorContainer) serializer.Deserialize(reader);
                file.Close();
            }
            else
            {
                config = new HMonitorContainer(numMonitors);
            }

            return config;
        }
        
        /// <summary>
        /// FileMode.Create truncates an existing file before the new XML is written.
        /// </summary>
        public static void SaveConfigFile(HMonitorContainer db, string configFilePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(HMonitorContainer));
            FileStream file = new FileStream(configFilePath, FileMode.Create);
            serializer.Serialize(file, db);
            file.Flush();
            file.Close();
        }
    }
}
