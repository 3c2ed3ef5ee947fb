namespace MojoSharp.Syntax
{
    /// <summary>
    /// The operators between two operands: == &gt;= &lt;= &gt; &lt; + - * / and or
    /// </summary>
    public enum BinaryOperationId
    {
        Equal,
        GreaterEquals,
        LessEquals,
        Greater,
        Less,
        Addition,
        Substraction,
        Multiplication,
        Division,
        And,
        Or
    }
}
