/*
 * Holds a condition and the block the Interpreter runs only when that condition converts to true;
 * there is no else branch.
 */
namespace MojoSharp.Syntax
{
    /// <summary>
    /// if (condition) block endif
    /// </summary>
    public class IfSyntax : Syntax
    {
        public ExpressionSyntax Condition { get; private set; }

        public BlockSyntax Block { get; private set; }

        public IfSyntax(ExpressionSyntax condition, BlockSyntax block)
        {
            Condition = condition;
            Block = block;
        }
    }
}
