using MojoSharp.Parseator.Report;
using Xunit;

namespace TellaDor.Tests
{
    // MojoSharp script validation (Parser, ParseReporter): the check the TM editor runs on an exercise's scripts.
    public class MojoScriptTests
    {
        // A word that the grammar doesn't know, part way through, is reported where it stands (the rest of the script
        // is not dropped unread); an if without its endif is reported where the script ends.
        [Fact]
        public void AValidScriptHasNoErrorsAndAnUnknownWordOrAnIfWithoutEndifIsReportedWhereItStands()
        {
            var valid = "var speed.\nspeed = 5\ngvar state.\nstate = (speed.get + 2)\nif (speed.get > 3)\nstate = (\"fast\")\nendif";
            var unknown = "gvar laps.\nlaps = (laps.get + 1)\nlapz = 2\nSmartExercise.EndExercise()";
            var unclosed = "if (true)\nfalse\nendif\nif (1 > 2)\ntrue";

            Assert.Empty(ParseReporter.Report(valid).GetAllErrors());
            var word = Assert.Single(ParseReporter.Report(unknown).GetAllErrors());
            Assert.Equal((3, 1), (word.Line, word.Column));
            var error = Assert.Single(ParseReporter.Report(unclosed).GetAllErrors());
            Assert.Equal((5, 5), (error.Line, error.Column));
            Assert.Contains("expected endif", error.Message);
        }
    }
}
