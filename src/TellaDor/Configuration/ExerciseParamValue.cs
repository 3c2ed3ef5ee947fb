/*
 * Represents one selectable exercise entry: identifiers, display text, the stored value, icons, an
 * atlas, a reference, a set of capability flags and a list of Param pairs for extra data. Every
 * scalar is a string serialized as an XML attribute and a Unity field. The extra data sits in a
 * private list: AdditionalInfo hands out copies of it, and AddAdditionalInfo, RemoveInfo and
 * GetInfo change or search it in place. ExerciseParam.ClonedValues copies these fields one by one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    [System.Serializable]
    public class ExerciseParamValue
    {
        [SerializeField]
        private string _id;
        [XmlAttribute("id")]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [SerializeField]
        private string _title;
        [XmlAttribute("title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [SerializeField]
        private string _description;
        [XmlAttribute("description")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [SerializeField]
        protected string _val;
        [XmlAttribute("value")]
        public string Value
        {
            get { return _val; }
            set { _val = value; }
        }

        [SerializeField]
        private string _showValueAs;
        [XmlAttribute("showValueAs")]
        public string ShowValueAs
        {
            // Falls back to the title when no label is stored. Title "Highway" with an empty label
            // reads as "Highway". The fallback is computed on each read, so it follows later Title
            // changes.
            get { return string.IsNullOrEmpty(_showValueAs) ? _title : _showValueAs; }
            set { _showValueAs = value; }
        }

        [SerializeField]
        private string _icon;
        [XmlAttribute("icon")]
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        [SerializeField]
        private string _miniIcon;
        [XmlAttribute("miniIcon")]
        public string MiniIcon
        {
            get { return _miniIcon; }
            set { _miniIcon = value; }
        }

        [SerializeField]
        private string _headBackground;
        [XmlAttribute("headBackground")]
        public string HeadBackground
        {
            get { return _headBackground; }
            set { _headBackground = value; }
        }

        [SerializeField]
        private string _atlas;
        [XmlAttribute("atlas")]
        public string Atlas
        {
            get { return _atlas; }
            set { _atlas = value; }
        }

        [SerializeField]
        private string _reference;
        [XmlAttribute("reference")]
        public string Reference
        {
            get { return _reference; }
            set { _reference = value; }
        }

        /// <summary>
        /// The capability flags, this one included, are strings rather than bools. The attribute
        /// text is kept as written, and no conversion happens here.
        /// </summary>
        [SerializeField]
        private string _hasIntensity;
        [XmlAttribute("hasIntensity")]
        public string HasIntensity
        {
            get { return _hasIntensity; }
            set { _hasIntensity = value; }
        }

        [SerializeField]
        private string _allowsChains;
        [XmlAttribute("allowsChains")]
        public string AllowsChains
        {
            get { return _allowsChains; }
            set { _allowsChains = value; }
        }

        [SerializeField]
        private string _hasLateralAdherence;
        [XmlAttribute("hasLateralAdherence")]
        public string HasLateralAdherence
        {
            get { return _hasLateralAdherence; }
            set { _hasLateralAdherence = value; }
        }

        [SerializeField]
        private string _hasTrainRail;
        [XmlAttribute("hasTrainRail")]
        public string HasTrainRail
        {
            get { return _hasTrainRail; }
            set { _hasTrainRail = value; }
        }

        [SerializeField]
        private string _hasTraffic;
        [XmlAttribute("hasTraffic")]
        public string HasTraffic
        {
            get { return _hasTraffic; }
            set { _hasTraffic = value; }
        }

        [SerializeField]
        private string _debugEnvironment;
        [XmlAttribute("debugEnvironment")]
        public string DebugEnvironment
        {
            get { return _debugEnvironment; }
            set { _debugEnvironment = value; }
        }

        [SerializeField]
        private string _hasCrossingEntities;
        [XmlAttribute("hasCrossingEntities")]
        public string HasCrossingEntities
        {
            get { return _hasCrossingEntities; }
            set { _hasCrossingEntities = value; }
        }

        [SerializeField]
        private string _hasWeatherModifiers;
        [XmlAttribute("hasWeatherModifiers")]
        public string HasWeatherModifiers
        {
            get { return _hasWeatherModifiers; }
            set { _hasWeatherModifiers = value; }
        }

        /// <summary>
        /// Backing list for the extra Param entries; it starts empty so AddAdditionalInfo works on
        /// a new instance.
        /// </summary>
        [SerializeField]
        private List<Param> _additionalInfo = new List<Param>();
        /// <summary>
        /// Reads return a new array and writes copy into a new list, so editing a returned array
        /// does not change stored data, although the Param objects themselves are shared. Assigning
        /// null throws ArgumentNullException.
        /// </summary>
        public Param[] AdditionalInfo
        {
            get { return _additionalInfo.ToArray(); }
            set { _additionalInfo = value.ToList(); }
        }

        /// <summary>
        /// Parameterless constructor that XmlSerializer needs when reading.
        /// </summary>
        public ExerciseParamValue() { }

        /// <summary>
        /// AdditionalInfo is assigned after the chain, so additionalInfo must be non-null or ToList
        /// throws.
        /// </summary>
        public ExerciseParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas, Param[] additionalInfo) 
            : this(id, title, description, value, showValueAs, icon, atlas)
        {
            this.AdditionalInfo = additionalInfo;
        }

        public ExerciseParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas) 
            : this(id, title, description, value, showValueAs, icon)
        {
            this.Atlas = atlas;
        }
        
        /// <summary>
        /// End of the chain. MiniIcon, the flags, Reference and the other extra fields stay null,
        /// and AdditionalInfo stays an empty list.
        /// </summary>
        public ExerciseParamValue(string id, string title, string description, string value, string showValueAs, string icon)
        {
            this.ID = id;
            this.Title = title;
            this.Description = description;
            this.Value = value;
            this.ShowValueAs = showValueAs;
            this.Icon = icon;
        }

        public void AddAdditionalInfo(Param info)
        {
            _additionalInfo.Add(info);
        }

        /// <summary>
        /// Duplicate keys are not checked, so adding the same key twice keeps both entries and
        /// GetInfo returns the earlier one.
        /// </summary>
        public void AddAdditionalInfo(string key, string value)
        {
            _additionalInfo.Add(new Param(key, value));
        }

        /// <summary>
        /// Param does not override Equals, so only this exact instance is removed. A Param with the
        /// same key and value but a different object stays in place.
        /// </summary>
        public void RemoveInfo(Param info)
        {
            _additionalInfo.Remove(info);
        }

        /// <summary>
        /// Returns the first entry whose key equals info exactly, case-sensitive, or null when none
        /// does. With keys "speed" and "Speed", GetInfo("Speed") returns the second entry.
        /// </summary>
        public Param GetInfo(string info)
        {
            Param param = null;

            bool found = false;

            for (int i = 0; i < _additionalInfo.Count && !found; i++)
            {
                Param p = _additionalInfo[i];
                if (p.key == info)
                {
                    param = p;
                    found = true;
                }
            }

            return param;
        }
    }
}
