namespace MojoSharp.Syntax
{
    /// <summary>
    /// A literal value of a script: true/false, a number or the content of a "text", as written.
    /// </summary>
    public class LiteralSyntax : Syntax
    {
        public string Token { get; private set; }

        public LiteralSyntax(string token)
        {
            Token = token;
        }
    }
}
