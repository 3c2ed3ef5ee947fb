namespace MojoSharp.Syntax
{
    /// <summary>
    /// The operators of one operand: not
    /// </summary>
    public enum UnaryOperationId
    {
        Not
    }
}
