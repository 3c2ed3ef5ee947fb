namespace MojoSharp.Syntax
{
    /// <summary>
    /// What a script does with a variable: "var name." declares it for the script, "gvar name." for all the
    /// scripts, "name.get" reads it.
    /// </summary>
    public enum VariableOperationId
    {
        Declaration,
        GlobalDeclaration,
        Get
    }
}
