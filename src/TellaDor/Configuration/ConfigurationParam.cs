/*
 * Describes one configurable setting: the base key and value plus display text, an atlas, a button
 * action, a path, an argument and a list of selectable ConfigurationParamValue options. The
 * options live in a private list. Values hands out copies of that list, while AddValue,
 * RemoveValue and GetValue change or search it in place. ClonedValues builds separate option
 * objects that callers can edit without touching the stored ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class ConfigurationParam : BaseParam
    {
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
        private string _buttonAction;

        [XmlAttribute("buttonAction")]
        public string ButtonAction
        {
            get { return _buttonAction; }
            set { _buttonAction = value; }
        }

        [SerializeField]
        private string _path;
        [XmlAttribute("path")]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        [SerializeField]
        private string _argument;
        [XmlAttribute("argument")]
        public string Argument
        {
            get { return _argument; }
            set { _argument = value; }
        }

        /// <summary>
        /// Starts empty so AddValue works on a newly constructed instance before Values is ever
        /// assigned.
        /// </summary>
        [SerializeField]
        private List<ConfigurationParamValue> _values = new List<ConfigurationParamValue>();

        public ConfigurationParam() { }

        public ConfigurationParam(string key, string value) : base(key, value) { }

        public ConfigurationParam(string key, string value, string title, string description) : this(key, value) 
        {
            this.Title = title;
            this.Description = description;
        }

        public ConfigurationParam(string key, string value, string title, string description, string atlas) : this(key, value, title, description)
        {
            this.Atlas = atlas;
        }

        /// <summary>
        /// Each read returns a new array, so editing that array does not change the stored options.
        /// Each write copies into a new list, and assigning null throws ArgumentNullException from
        /// ToList.
        /// </summary>
        [XmlArrayItem]
        [SerializeField]
        public ConfigurationParamValue[] Values
        {
            get { return _values.ToArray(); }
            set { _values = value.ToList(); }
        }

        /// <summary>
        /// Builds new option objects with the same field values. ButtonAction is set afterwards
        /// because the seven-argument constructor does not take it. ShowValueAs is read through its
        /// getter: an option with an empty label and Title "Sunny" gives a clone whose label is
        /// stored as "Sunny", and that label no longer follows later Title changes.
        /// </summary>
        public ConfigurationParamValue[] ClonedValues
        {
            get
            {
                ConfigurationParamValue[] clonedValues = new ConfigurationParamValue[this._values.Count];

                int count = 0;

                foreach (ConfigurationParamValue epv in this._values)
                {
                    clonedValues[count] = new ConfigurationParamValue(epv.ID, epv.Title, epv.Description, epv.Value, epv.ShowValueAs, epv.Icon, epv.Atlas);
                    clonedValues[count].ButtonAction = epv.ButtonAction;

                    count++;
                }

                return clonedValues;
            }
        }

        public void AddValue(ConfigurationParamValue exerciseParamValue)
        {
            _values.Add(exerciseParamValue);
        }

        public void AddValue(string title, string description, string value, string showValueAs, string icon, string atlas)
        {
            _values.Add(new ConfigurationParamValue(string.Empty, title, description, value, showValueAs, icon, atlas));
        }

        /// <summary>
        /// ConfigurationParamValue does not override Equals, so only this exact instance is
        /// removed; an instance that is not in the list is ignored.
        /// </summary>
        public void RemoveValue(ConfigurationParamValue exerciseParamValue)
        {
            _values.Remove(exerciseParamValue);
        }

        /// <summary>
        /// Returns the first option whose Value matches the argument ignoring case through ToLower,
        /// or null when none does. With options "Low" and "High", GetValue("HIGH") returns the
        /// second. The argument and every Value compared must be non-null.
        /// </summary>
        public ConfigurationParamValue GetValue(string value)
        {
            ConfigurationParamValue exerciseParamValue = null;

            bool found = false;

            for (int i = 0; i < _values.Count && !found; i++)
            {
                ConfigurationParamValue epv = _values[i];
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
