using UnityEngine;
using System.Xml.Serialization;

namespace TellaDor
{
    ///Evaluation Criteria Config for exercises. This element is included into Result Configuration and its based on the same criteria described in Evaluation Criteria Scheme.
    #region Exercise EvaluationCriteria Config
    public class ExerciseEvaluationCriteriaConfig
    {
        #region Attributes
        private string m_evaluationCriteriaid;
        #endregion
        #region Properties
        /// <summary>
        /// The property name is the XML attribute name, so renaming or recasing it breaks reading
        /// existing files. A null id is left out of the output.
        /// </summary>
        [XmlAttribute]
        public string evaluationCriteriaId { get{return m_evaluationCriteriaid;} set{m_evaluationCriteriaid=value;} }
        #endregion
        #region Methods
        #region Constructors
        /// Default constructor for Xml Serialization.
        public ExerciseEvaluationCriteriaConfig(){}
        /// Custom Constructor assigning all parameters.
        public ExerciseEvaluationCriteriaConfig(string evaluationCriteriaId)
        {
            m_evaluationCriteriaid = evaluationCriteriaId;
        }
        #endregion
        #endregion
    }
    #endregion
}
