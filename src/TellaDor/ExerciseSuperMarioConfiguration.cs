using UnityEngine;
using System;
using System.Xml.Serialization;

namespace TellaDor
{
    ///Super Mario Configuration Object for exercises. This element is included into Result Configuration and describes that Super Mario Stars Criteria of certain Exercise.
    #region Exercise Super Mario Configuration
    public class ExerciseSuperMarioConfiguration
    {
        #region Attributes
        private int m_starsnumber;
        private bool m_showsupermario;
        #endregion
        #region Properties
        /// <summary>
        /// A missing attribute leaves starsnumber at 0.
        /// </summary>
        [XmlAttribute]
        public int starsnumber { get{return m_starsnumber;} set{m_starsnumber=value;} }
        [XmlAttribute]
        public bool showsupermario { get{return m_showsupermario;} set{m_showsupermario=value;} }
        #endregion
        #region Methods
        #region Constructors
        /// Default constructor for Xml Serialization.
        public ExerciseSuperMarioConfiguration(){}
        /// Custom Constructor assigning all parameters.
        public ExerciseSuperMarioConfiguration(int starsnumber, bool m_showsupermario)
        {
            m_starsnumber = starsnumber;
            // this. is required because the parameter has the same name as the field. Without it
            // the parameter would be assigned to itself, and the field would stay false.
            this.m_showsupermario = m_showsupermario;
        }
        #endregion
        #endregion
    }
    #endregion
}
