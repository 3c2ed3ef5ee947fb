/*
 * Describes one group of exercise options: the base key and value plus category, title,
 * description, atlas, alias, behaviour names and a list of ExerciseParamValue entries. The entries
 * live in a private list. Values hands out copies of that list, while AddValue, RemoveValue and
 * GetValue change or search it in place. ClonedValues returns new entry objects that callers can
 * change without affecting the stored entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class ExerciseParam : BaseParam
    {
        /// <summary>
        /// XmlIgnore keeps this flag out of the XML. Unity does not store auto-properties, so the
        /// flag is not persisted either.
        /// </summary>
        [XmlIgnore]
        public bool Fold { get; set; }

        [SerializeField]
        private string _category;
        [XmlAttribute("category")]
        public string Category
        {
            get { return _category; }
            set { _category = value; }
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
        private string _atlas;
        [XmlAttribute("atlas")]
        public string Atlas
        {
            get { return _atlas; }
            set { _atlas = value; }
        }

        [SerializeField]
        private string _alias;
        [XmlAttribute("alias")]
        public string Alias
        {
            get { return _alias; }
            set { _alias = value; }
        }

        [SerializeField]
        private string[] _BABehaviours;
        /// <summary>
        /// Serialized as an array of items named behaviour. Unlike Values, the array is returned
        /// and stored by reference rather than copied.
        /// </summary>
        [XmlArrayItem("behaviour")]
        public string[] BABehaviours
        {
            get { return _BABehaviours; }
            set { _BABehaviours = value; }
        }

        /// <summary>
        /// Starts empty so AddValue works without first assigning Values.
        /// </summary>
        [SerializeField]
        private List<ExerciseParamValue> _values = new List<ExerciseParamValue>();

        public ExerciseParam() { }

        public ExerciseParam(string key, string value) : base(key, value) { }

        public ExerciseParam(string key, string value, string title, string description) : this(key, value) 
        {
            this.Title = title;
            this.Description = description;
        }

        public ExerciseParam(string key, string value, string title, string description, string atlas) : this(key, value, title, description)
        {
            this.Atlas = atlas;
        }

        /// <summary>
        /// Each read returns a new array and each write copies into a new list; assigning null
        /// throws ArgumentNullException from ToList.
        /// </summary>
        public ExerciseParamValue[] Values
        {
            get { return _values.ToArray(); }
            set { _values = value.ToList(); }
        }

        /// <summary>
        /// The seven-argument constructor copies the core fields and every remaining field is
        /// assigned one by one. A field added to ExerciseParamValue is therefore missing from
        /// clones until it is added here. AdditionalInfo passes through its getter and setter, so
        /// the clone gets its own list holding the same Param instances. ShowValueAs is read
        /// through its getter, so an empty label is stored in the clone as the title.
        /// </summary>
        public ExerciseParamValue[] ClonedValues
        {
            get 
            { 
                ExerciseParamValue[] clonedValues = new ExerciseParamValue[this._values.Count];

                int count = 0;

                foreach (ExerciseParamValue epv in this._values)
                {
                    clonedValues[count] = new ExerciseParamValue(epv.ID, epv.Title, epv.Description, epv.Value, epv.ShowValueAs, epv.Icon, epv.Atlas);
                    clonedValues[count].MiniIcon = epv.MiniIcon;
                    clonedValues[count].HeadBackground = epv.HeadBackground;
                    clonedValues[count].HasIntensity = epv.HasIntensity;
                    clonedValues[count].HasTraffic = epv.HasTraffic;
                    clonedValues[count].HasLateralAdherence = epv.HasLateralAdherence;
                    clonedValues[count].HasTrainRail = epv.HasTrainRail;
                    clonedValues[count].HasCrossingEntities = epv.HasCrossingEntities;
                    clonedValues[count].HasWeatherModifiers = epv.HasWeatherModifiers;
                    clonedValues[count].AdditionalInfo = epv.AdditionalInfo;
                    clonedValues[count].Reference = epv.Reference;
                    clonedValues[count].AllowsChains = epv.AllowsChains;
                    clonedValues[count].DebugEnvironment = epv.DebugEnvironment;

                    count++;
                }

                return clonedValues;
            }
        }

        public void AddValue(ExerciseParamValue exerciseParamValue)
        {
            _values.Add(exerciseParamValue);
        }

        public void AddValue(string title, string description, string value, string showValueAs, string icon, string atlas)
        {
            _values.Add(new ExerciseParamValue(string.Empty, title, description, value, showValueAs, icon, atlas));
        }

        /// <summary>
        /// ExerciseParamValue does not override Equals, so only this exact instance is removed; one
        /// that is absent is ignored.
        /// </summary>
        public void RemoveValue(ExerciseParamValue exerciseParamValue)
        {
            _values.Remove(exerciseParamValue);
        }

        /// <summary>
        /// Scans in order for the first entry whose Value matches ignoring case and stops there,
        /// returning null when none matches. The argument and each Value compared must be non-null.
        /// </summary>
        public ExerciseParamValue GetValue(string value)
        {
            ExerciseParamValue exerciseParamValue = null;

            bool found = false;

            for (int i = 0; i < _values.Count && !found; i++)
            {
                ExerciseParamValue epv = _values[i];
                if (epv.Value.ToLower() == value.ToLower())
                {
                    exerciseParamValue = epv;
                    found = true;
                }
            }

            return exerciseParamValue;
        }
    }
}
