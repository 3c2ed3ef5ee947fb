namespace MojoSharp.Syntax
{
    /// <summary>
    /// A node of the syntax tree that the Parser builds from a Mojo script.
    /// </summary>
    public abstract class Syntax
    {
    }
}
