using UnityEngine;
using System;
using System.Xml.Serialization;

namespace TellaDor
{
    ///Replay Configuration Object for exercises. This element is included into Result Configuration and it calls the replay exercise element posibilities.
    #region Exercise Replay Configuration
    public class ExerciseReplayConfiguration
    {
        #region Attributes
        private string m_replayfilepath;
        #endregion
        #region Properties
        /// <summary>
        /// The property name is the XML attribute name, so renaming it breaks reading existing
        /// files. A null path writes no attribute and reads back as null.
        /// </summary>
        [XmlAttribute]
        public string replayfilepath { get{return m_replayfilepath;} set{m_replayfilepath=value;} }
        #endregion
        #region Methods
        #region Constructors
        /// Default constructor for Xml Serialization.
        public ExerciseReplayConfiguration(){}
        /// Custom Constructor assigning all parameters.
        public ExerciseReplayConfiguration(string replayfilepath)
        {
            m_replayfilepath = replayfilepath;
        }
        #endregion
        #endregion
    }
    #endregion
}
