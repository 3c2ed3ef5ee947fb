using System.Xml.Serialization;
 
/**
The ExerciseEvaluation XML Schema looks like this:

<Elements>
    <NotEvaluated/>
    <Passed mark="" />
    <Failed mark="" />
</Elements>

*/

namespace TellaDor
{
    /// Base	<ExerciseEvaluation mark="unknown">
    public abstract class ExerciseEvaluation
    {
        /// <summary>
        /// Every subclass serializes this as its mark attribute. NotEvaluated has no constructor
        /// that sets it, so it keeps 0 and is still written as mark="0".
        /// </summary>
        protected float m_mark;
        
        /// <summary>
        /// XmlSerializer needs a parameterless constructor on each concrete subclass to rebuild it
        /// from XML.
        /// </summary>
        public ExerciseEvaluation(){}
        
        public ExerciseEvaluation(float mark)
        {
            m_mark = mark;
        }

        [XmlAttribute]
        public float mark
        {
            get { return m_mark; }
            set { m_mark = value; }
        }
    }
    
    /// Subclass	<NotEvaluated />
    public class NotEvaluated: ExerciseEvaluation
    {
        public NotEvaluated(){}
    }

    /// Subclass	<Passed mark="">
    public class Passed: ExerciseEvaluation
    {
        public Passed(){}
        public Passed(float mark): base(mark){}
    }

    /// Subclass	<Failed mark="">
    public class Failed: ExerciseEvaluation
    {
        public Failed(){}
        public Failed(float mark): base(mark){}
    }
}
