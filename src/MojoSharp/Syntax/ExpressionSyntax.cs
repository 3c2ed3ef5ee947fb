namespace MojoSharp.Syntax
{
    /// <summary>
    /// An expression of a script: wraps the node it is made of (method call, if, operation, literal, variable use).
    /// </summary>
    public class ExpressionSyntax : Syntax
    {
        public Syntax Value { get; private set; }

        public ExpressionSyntax(Syntax value)
        {
            Value = value;
        }
    }
}
