using System.Collections.Generic;
using System.Linq;

namespace MojoSharp.Syntax
{
    /// <summary>
    /// Class.Method(parameters): a call of one of the AvaliableClassMethods of a smart object.
    /// </summary>
    public class ClassMethodSyntax : Syntax
    {
        public string ClassName { get; private set; }

        public string MethodName { get; private set; }

        public List<ExpressionSyntax> Parameters { get; private set; }

        public ClassMethodSyntax(string className, string methodName, IEnumerable<ExpressionSyntax> parameters)
        {
            ClassName = className;
            MethodName = methodName;
            Parameters = parameters.ToList();
        }
    }
}
