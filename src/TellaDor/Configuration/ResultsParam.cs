/*
 * Describes a result category with display text, an icon, an atlas and a color, plus two lists of
 * ResultsParamValue entries. AddValue, RemoveValue and ClearValues change the working list behind
 * Values. The id lookups GetValue and GetDescriptionById search only the separate OriginalValues
 * list, which must be assigned before they can find anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    public class ResultsParam : BaseParam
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
        private string _icon;
        [XmlAttribute("icon")]
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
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
        private string _color;
        [XmlAttribute("color")]
        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        [SerializeField]
        private List<ResultsParamValue> _values = new List<ResultsParamValue>();

        /// <summary>
        /// Not marked SerializeField, so Unity does not store it. It is filled only by assigning
        /// OriginalValues, and the Add, Remove and Clear methods never change it.
        /// </summary>
        private List<ResultsParamValue> _originalValues = new List<ResultsParamValue>();

        public ResultsParamValue[] Values
        {
            get { return _values.ToArray(); }
            set { _values = value.ToList(); }
        }
        
        public ResultsParamValue[] OriginalValues
        {
            get { return _originalValues.ToArray(); }
            set { _originalValues = value.ToList(); }
        }

        public ResultsParam() { }

        public ResultsParam(string key, string value) : base(key, value) { }

        public ResultsParam(string key, string value, string title, string description) : this(key, value) 
        {
            this.Title = title;
            this.Description = description;
        }

        public ResultsParam(string key, string value, string title, string description, string atlas) : this(key, value, title, description)
        {
            this.Atlas = atlas;
        }

        /// <summary>
        /// Clears only the working list; OriginalValues keeps its entries, so lookups still succeed
        /// afterwards.
        /// </summary>
        public void ClearValues()
        {
            this._values.Clear();
        }

        /// <summary>
        /// Adds without a duplicate check, unlike the overload that takes an id.
        /// </summary>
        public void AddValue(ResultsParamValue resultsParamValue)
        {
            _values.Add(resultsParamValue);
        }

        /// <summary>
        /// Skips the add when an entry with the same id already exists, using case-sensitive string
        /// equality. Adding id "5" twice keeps one entry.
        /// </summary>
        public void AddValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas, string category)
        {
            if (!ContainsValue(id))
            {
                _values.Add(new ResultsParamValue(id, title, description, value, showValueAs, icon, atlas, category));
            }
        }

        /// <summary>
        /// Every stored entry must have a non-null ID, since Equals is called on it.
        /// </summary>
        private Boolean ContainsValue(string id)
        {
            foreach (ResultsParamValue entry in this._values)
            {
                if (entry.ID.Equals(id))
                {
                    return true;
                }
            }

            return false;
        }

        public void RemoveValue(ResultsParamValue resultsParamValue)
        {
            _values.Remove(resultsParamValue);
        }

        /// <summary>
        /// Parses each original ID as an integer and pads it to three digits, so val must take that
        /// form. ID "7" matches "007" but not "7", and ID "1234" matches "1234". Every ID checked
        /// must parse as an int, or int.Parse throws FormatException.
        /// </summary>
        public ResultsParamValue GetValue(string val)
        {
            ResultsParamValue resultsParamValue = null;

            bool found = false;

            for (int i = 0; i < _originalValues.Count && !found; i++)
            {
                var rpv = _originalValues[i];

                if (int.Parse(rpv.ID).ToString("000") == val)
                {
                    resultsParamValue = rpv;
                    found = true;
                }
            }

            return resultsParamValue;
        }

        /// <summary>
        /// Matches the same way as GetValue and returns that entry's Description, or null when none
        /// matches.
        /// </summary>
        public string GetDescriptionById(string id)
        {
            string description = null;

            bool found = false;

            for (int i = 0; i < _originalValues.Count && !found; i++)
            {
                ResultsParamValue resultsParamValue = _originalValues[i];
                if (int.Parse(resultsParamValue.ID).ToString("000").Equals(id))
                {
                    description = resultsParamValue.Description;
                    found = true;
                }
            }

            return description;
        }
    }
}
