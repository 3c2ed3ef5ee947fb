using System.Collections.Generic;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// A parsed Mojo script: its top-level blocks and ifs, in script order.
    /// </summary>
    public class Script
    {
        public List<Syntax> Syntaxes { get; private set; }

        public Script(List<Syntax> syntaxes)
        {
            Syntaxes = syntaxes;
        }
    }
}
