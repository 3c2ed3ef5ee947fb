using MojoSharp.Parseator.Report;
using Xunit;

namespace TellaDor.Tests
{
    // MojoSharp script validation (Parser, ParseReporter): the check the TM editor runs on an exercise's scripts.
    public class MojoScriptTests
    {
        [Fact]
        public void AValidScriptHasNoErrorsAndAnIfWithoutEndifIsReportedWhereTheScriptEnds()
        {
            var valid = "var speed.\nspeed = 5\ngvar state.\nstate = speed.get + 2\nif (speed.get > 3)\nstate = \"fast\"\nendif";
            var unclosed = "if (true)\nfalse\nendif\nif (1 > 2)\ntrue";

            Assert.Empty(ParseReporter.Report(valid).GetAllErrors());
            var error = Assert.Single(ParseReporter.Report(unclosed).GetAllErrors());
            Assert.Equal((5, 5), (error.Line, error.Column));
            Assert.Contains("expected endif", error.Message);
        }
    }
}
