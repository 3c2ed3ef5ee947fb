/*
 * Holds the result settings of one exercise as a Unity ScriptableObject that XmlSerializer can
 * read and write. It stores a flag for the result panel and child objects for score, replay,
 * telemetry, star and evaluation-criteria settings. It also stores an exit cause, a list of event
 * ids and the set of allowed evaluation outcomes. The class only stores values: each property
 * reads and writes its backing field directly, so an instance carries exactly what was
 * deserialized or passed in.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using TellaDor.PlayMaker.Actions;

namespace TellaDor
{
    ///ResultsConfiguration Object for exercises
    #region Exercise Result Configuration
    public class ExerciseResultConfiguration: ScriptableObject
    {
        #region Attributes
        private bool m_showresultpanel;
        private ExerciseScoreConfiguration m_score;
        private ExerciseReplayConfiguration m_replay;
        private ExerciseTelemetryConfiguration m_telemetry;
        private ExerciseSuperMarioConfiguration m_supermario;
        private ExerciseEvaluationCriteriaConfig m_evaluationcriteria;
        
        /// <summary>
        /// Set only through ExerciseExitCause; the parameter constructor leaves it at its default
        /// value.
        /// </summary>
        private ExecutionExitCause _exitCause;
        
        private string[] m_eventsid;
        private ExerciseEvaluation[] m_exerciseevaluationposibilities;
        #endregion
        #region Properties
        [XmlAttribute]
        public bool showresultpanel { get{return m_showresultpanel;} set{m_showresultpanel=value;} }
        [XmlElement]
        public ExerciseScoreConfiguration score { get{return m_score;} set{m_score=value;} }
        [XmlElement]
        public ExerciseReplayConfiguration replay { get{return m_replay;} set{m_replay=value;} }

        [XmlElement]
        public ExerciseTelemetryConfiguration telemetry { get{return m_telemetry;} set{m_telemetry=value;} }
        [XmlElement]
        public ExerciseSuperMarioConfiguration supermario { get{return m_supermario;} set{m_supermario=value;} }
        [XmlElement]
        public ExerciseEvaluationCriteriaConfig evaluationcriteria
        {
            get { return m_evaluationcriteria; }
            set { m_evaluationcriteria = value; }
        }

        [XmlElement]
        public ExecutionExitCause ExerciseExitCause
        {
            get { return _exitCause; }
            set { _exitCause = value; }
        }

        /// <summary>
        /// With XmlElement on an array, each id is written as its own repeated eventsid element,
        /// with no wrapper element around them.
        /// </summary>
        [XmlElement]
        public string[] eventsid {get{return m_eventsid;} set{m_eventsid=value;} }
        
        /// <summary>
        /// The runtime type of each entry picks its element name inside the wrapper, so a Passed
        /// instance is written as a Passed element with a mark attribute and read back as Passed.
        /// </summary>
        [XmlArrayItem("Passed", typeof(Passed))]
        [XmlArrayItem("Failed", typeof(Failed))]
        [XmlArrayItem("NotEvaluated", typeof(NotEvaluated))]
        [XmlArrayItem("ExerciseEvaluation", typeof(ExerciseEvaluation))]
        public ExerciseEvaluation[] exerciseevaluationposibilities {get{return m_exerciseevaluationposibilities;} set{m_exerciseevaluationposibilities=value;} }
        #endregion
        #region Methods
        #region Constructors
        /// Default constructor for Xml Serialization.
        public ExerciseResultConfiguration(){}
        /// Custom Constructor assigning all parameters.
        public ExerciseResultConfiguration(bool showresultpanel, ExerciseScoreConfiguration score, ExerciseReplayConfiguration replay, ExerciseTelemetryConfiguration telemetry, ExerciseEvaluation[] exerciseevaluationposibilities, ExerciseSuperMarioConfiguration supermario, ExerciseEvaluationCriteriaConfig evaluationcriteria, string[] eventsid)
        {
            // Assigns the eight arguments to their fields as given; the arrays are stored by
            // reference and nothing is checked for null.
            m_showresultpanel = showresultpanel;
            m_score = score;
            m_replay = replay;
            m_telemetry = telemetry;
            m_exerciseevaluationposibilities = exerciseevaluationposibilities;
            m_supermario = supermario;
            m_evaluationcriteria = evaluationcriteria;
            m_eventsid = eventsid;
        }
        #endregion
        #endregion
    }
    #endregion
}
