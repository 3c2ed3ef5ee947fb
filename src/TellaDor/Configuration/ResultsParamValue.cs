/*
 * Represents one result entry with an id, display text, a stored value, a display label, a small
 * icon, an atlas and a category, serialized as XML attributes and Unity fields. CloneLocalized
 * makes a copy whose text fields pass through a localization service.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    [System.Serializable]
    public class ResultsParamValue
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
            // An empty label reads as the title, computed on each read, so it follows Title
            // changes.
            get { return string.IsNullOrEmpty(_showValueAs) ? _title : _showValueAs; }
            set { _showValueAs = value; }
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
        private string _atlas;
        [XmlAttribute("atlas")]
        public string Atlas
        {
            get { return _atlas; }
            set { _atlas = value; }
        }

        [SerializeField]
        private string _category;
        [XmlAttribute("category")]
        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        /// <summary>
        /// Parameterless constructor that XmlSerializer needs when reading.
        /// </summary>
        public ResultsParamValue() { }

        /// <summary>
        /// The icon argument is stored as MiniIcon; the class has no other icon field.
        /// </summary>
        public ResultsParamValue(string id, string title, string description, string value, string showValueAs, string icon)
        {
            this.ID = id;
            this.Title = title;
            this.Description = description;
            this.Value = value;
            this.ShowValueAs = showValueAs;
            this.MiniIcon = icon;
        }

        public ResultsParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas) 
            : this(id, title, description, value, showValueAs, icon)
        {
            this.Atlas = atlas;
        }

        public ResultsParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas, string category)
            : this(id, title, description, value, showValueAs, icon, atlas)
        {
            this.Category = category;
        }

        /// <summary>
        /// Title, Description and Value go through localization.Get, while ID, MiniIcon, Atlas and
        /// Category are copied unchanged. The raw _showValueAs field is passed instead of the
        /// getter, so an entry with no label gives a clone with no label. That clone's ShowValueAs
        /// then falls back to the localized title: Title "res_fast" gives
        /// localization.Get("res_fast").
        /// </summary>
        public ResultsParamValue CloneLocalized(TellaDor.Services.ILocalizationService localization)
        {
            return new ResultsParamValue(this.ID, localization.Get(this.Title), localization.Get(this.Description), localization.Get(this.Value), this._showValueAs, this.MiniIcon, this.Atlas, this.Category);
        }
    }
}
