using UnityEngine;
using System;
using System.Xml.Serialization;

namespace TellaDor
{
    ///Score Configuration Object for exercises This element is included into Result Configuration and it defines the Minimum Points Threshold the Exercise takes to be approved and the Maximum Points Threshold.
    #region Exercise Score Configuration
    public class ExerciseScoreConfiguration
    {
        #region Attributes
        private int m_minpoints;
        private int m_maxpoints;
        private bool m_showscorepanel;
        #endregion
        #region Properties
        /// <summary>
        /// A missing attribute leaves the value at 0. Both point limits are stored as given, with
        /// no range check between them.
        /// </summary>
        [XmlAttribute]
        public int minpoints { get{return m_minpoints;} set{m_minpoints=value;} }
        [XmlAttribute]
        public int maxpoints { get{return m_maxpoints;} set{m_maxpoints=value;} }
        /// <summary>
        /// Read as an XML boolean: "true", "false", "1" or "0". Any other text makes
        /// deserialization fail.
        /// </summary>
        [XmlAttribute]
        public bool showscorepanel { get{return m_showscorepanel;} set{m_showscorepanel=value;} }
        #endregion
        #region Methods
        #region Constructors
        /// Default constructor for Xml Serialization.
        public ExerciseScoreConfiguration(){}
        /// Custom Constructor assigning all parameters.
        public ExerciseScoreConfiguration(int minpoints, int maxpoints, bool showscorepanel)
        {
            m_minpoints = minpoints;
            m_maxpoints = maxpoints;
            m_showscorepanel = showscorepanel;
        }
        #endregion
        #endregion
    }
    #endregion
}
