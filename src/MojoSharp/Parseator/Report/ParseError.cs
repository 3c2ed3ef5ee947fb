namespace MojoSharp.Parseator.Report
{
    /// <summary>
    /// A syntax error of a Mojo script: where the parser stopped and what it expected.
    /// </summary>
    public class ParseError
    {
        public int Line { get; private set; }

        public int Column { get; private set; }

        public string Message { get; private set; }

        public ParseError(int line, int column, string message)
        {
            Line = line;
            Column = column;
            Message = message;
        }

        public override string ToString()
        {
            return string.Format("Line {0}, column {1}: {2}", Line, Column, Message);
        }
    }
}
