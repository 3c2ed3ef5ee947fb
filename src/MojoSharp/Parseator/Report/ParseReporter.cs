/*
 * Parses a script text once with a new Parser and keeps the syntax error it reports, if any.
 */
using System.Collections.Generic;
using Sprache;

namespace MojoSharp.Parseator.Report
{
    /// <summary>
    /// Parses a Mojo script and reports its syntax errors.
    /// </summary>
    public class ParseReporter
    {
        private readonly List<ParseError> errors = new List<ParseError>();

        public static ParseReporter Report(string script)
        {
            var reporter = new ParseReporter();
            try
            {
                new Parser().Parse(script);
            }
            catch (ParseException e)
            {
                // The parse stops at its first ParseException, so the list holds at most one
                // error; other exceptions propagate.
                reporter.errors.Add(new ParseError(e.Position.Line, e.Position.Column, e.Message));
            }
            return reporter;
        }

        public List<ParseError> GetAllErrors()
        {
            return errors;
        }
    }
}
