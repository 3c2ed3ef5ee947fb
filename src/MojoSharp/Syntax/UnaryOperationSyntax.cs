/*
 * Holds a one-operand operator node; the Interpreter converts Value to a boolean and returns its
 * negation.
 */
namespace MojoSharp.Syntax
{
    /// <summary>
    /// operator value
    /// </summary>
    public class UnaryOperationSyntax : Syntax
    {
        public UnaryOperationId Operation { get; private set; }

        public ExpressionSyntax Value { get; private set; }

        public UnaryOperationSyntax(UnaryOperationId operation, ExpressionSyntax value)
        {
            Operation = operation;
            Value = value;
        }
    }
}
