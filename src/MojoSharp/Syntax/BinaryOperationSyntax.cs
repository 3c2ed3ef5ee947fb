/*
 * Holds one binary operator node: the operator and the two operand expressions the Interpreter
 * evaluates, left before right, then combines.
 */
namespace MojoSharp.Syntax
{
    /// <summary>
    /// left operator right
    /// </summary>
    public class BinaryOperationSyntax : Syntax
    {
        public BinaryOperationId Operation { get; private set; }

        public ExpressionSyntax Left { get; private set; }

        public ExpressionSyntax Right { get; private set; }

        public BinaryOperationSyntax(BinaryOperationId operation, ExpressionSyntax left, ExpressionSyntax right)
        {
            Operation = operation;
            Left = left;
            Right = right;
        }
    }
}
