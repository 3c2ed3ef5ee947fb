using MojoSharp.Parseator;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// Declaration (var / gvar) or read (.get) of a variable. A declaration makes the name known to the parser
    /// reading the script, so that the rest of the script can read and set it.
    /// </summary>
    public class VariableSyntax : Syntax
    {
        public string Name { get; private set; }

        public VariableOperationId Operation { get; private set; }

        public VariableSyntax(string name, VariableOperationId operation, Parser parser)
        {
            Name = name;
            Operation = operation;
            if (operation == VariableOperationId.Declaration || operation == VariableOperationId.GlobalDeclaration)
            {
                parser.AddVariable(name);
            }
        }
    }
}
