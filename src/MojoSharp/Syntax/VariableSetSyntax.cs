using MojoSharp.Parseator;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// name = value: gives a variable the value of an expression.
    /// </summary>
    public class VariableSetSyntax : Syntax
    {
        public string Name { get; private set; }

        public ExpressionSyntax Value { get; private set; }

        public VariableSetSyntax(string name, ExpressionSyntax value, Parser parser)
        {
            Name = name;
            Value = value;
        }
    }
}
