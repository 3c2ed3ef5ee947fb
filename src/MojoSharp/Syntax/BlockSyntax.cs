using System.Collections.Generic;
using System.Linq;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// A sequence of expressions, run one after the other.
    /// </summary>
    public class BlockSyntax : Syntax
    {
        public List<ExpressionSyntax> Expressions { get; private set; }

        public BlockSyntax(IEnumerable<ExpressionSyntax> expressions)
        {
            Expressions = expressions.ToList();
        }
    }
}
