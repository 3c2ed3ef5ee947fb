using System.Linq;
using System.Xml.Linq;
using Rewired;
using SMKsocratesCOMDLL;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The event history of the exercise: EventHistoryLogger (in the simulation scene) logs the initial event, the
    // environment's changes (through EnvironmentEventFactory) and the truck's breakdowns as localized entries, and at
    // the end of the exercise hands them to the exercise's result, which the session end report carries.
    public class EventHistoryTests
    {
        // Behind the checks: the instructor's weather and daytime changes (what EnvironmentInput does) and the breakdown
        // buttons pressed during a free practice are in the session end report's EVENTS, in order, with their ids and
        // Spanish texts.
        [Fact]
        public void BehindTheChecksTheExercisesEventsAreInTheSessionEndReport()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var environment = program.Scene.Resolve<IEnvironmentService>();

                environment.SetModifier(EnvironmentParams.TWeather.RAINY);
                environment.SetIntensity(EnvironmentParams.TIntensity.HIGH);
                environment.SetModifier(EnvironmentParams.TDaytime.NIGHT);
                Press(RewiredActions.Breakdown_Wheel_Puncture);
                Press(RewiredActions.Breakdown_No_Fuel);
                program.EndExercise();

                // 999 is the initial event, with no body: a missing BODY casts to null, so the
                // entry reads "999 ". Rain logs its low intensity first, then HIGH logs 228 again.
                Assert.Equal(new[]
                {
                    "999 ", "226 Lluvia", "228 Intensidad baja", "228 Intensidad alta", "225 Noche", "016 Pinchazo", "013 Sin combustible"
                }, ReportedEvents());
                // This is the breakdown entry as the logger writes it; the id keeps its leading
                // zero.
                Assert.Contains("EventHistoryLogger [BreakdownHistoryLog: Id=016, Time=00:00, Body=Pinchazo]", program.Log);
            }
        }

        // Only what happened is logged: back to sunny weather has no intensity to log; an intensity that the weather
        // does not have and a weather that the conditions don't have (STORM) are refused by the environment; a repair
        // and the button of a breakdown that the truck does not have (the right mirror) log nothing. Each exercise's
        // report holds its own events only.
        [Fact]
        public void RefusedChangesAndRepairsAreNotLoggedAndEachReportHoldsItsOwnExercise()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var environment = program.Scene.Resolve<IEnvironmentService>();
                environment.SetModifier(EnvironmentParams.TWeather.SNOW);
                environment.SetModifier(EnvironmentParams.TWeather.SUNNY);
                environment.SetIntensity(EnvironmentParams.TIntensity.HIGH);
                environment.SetModifier(EnvironmentParams.TWeather.STORM);
                Press(RewiredActions.Breakdown_Wheel_Puncture);
                // The second press repairs the puncture, and nothing is logged for it.
                Press(RewiredActions.Breakdown_Wheel_Puncture);
                Press(RewiredActions.Breakdown_Break_Right_Mirror);
                program.EndExercise();
                Assert.Equal(new[] { "999 ", "226 Nieve", "228 Intensidad baja", "226 Soleado", "016 Pinchazo" }, ReportedEvents());

                // Cleared so that a missing second report fails the check instead of the first
                // report being read again.
                SocratesServer.Requests.Clear();
                program.StartFreePractice();
                Press(RewiredActions.Breakdown_No_Fuel);
                program.EndExercise();
                Assert.Equal(new[] { "999 ", "013 Sin combustible" }, ReportedEvents());
            }
        }

        // The events of the last session end report that the training server received: "ID BODY".
        private static string[] ReportedEvents()
        {
            // Last: several session end requests may have been received; the newest belongs to the
            // exercise just ended.
            var report = XElement.Parse(SocratesServer.Requests.Last(r => r.StartsWith("<SESSION_END_REQUEST>")));
            return report.Element("EXERCISE_RESULT").Element("EVENTS").Elements("EVENT")
                .Select(e => e.Element("ID").Value + " " + (string)e.Element("BODY")).ToArray();
        }

        // A button of the default player pressed and released in frames of their own.
        private static void Press(int action)
        {
            var player = ReInput.players.AllPlayers.First(p => p.name == "Default").id;
            // Each edge runs in a frame of its own, so the button is seen held for one whole frame
            // and then released. If it were set and cleared between the same two frames, no frame
            // would see it held.
            UnityHost.Frame();
            ReInput.Device.SetButton(player, action, true);
            UnityHost.Frame();
            ReInput.Device.SetButton(player, action, false);
            UnityHost.Frame();
        }
    }
}
