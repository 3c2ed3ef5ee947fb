using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The exercise's clock (SMKTimeManager, which the simulation scene's FSM starts and stops) on the simulator: what
    // it tells the instructor post (SimulatorNetworkTests) rests on its count-down of the exercise's SESSION_TIME.
    public class ExerciseClockTests
    {
        // Behind the checks: a 2 s exercise counts down and tells once that it is over, which ends it: its results show
        // and the clock stops; an exercise without a time limit (SESSION_TIME 0) counts up its current time and never
        // ends.
        [Fact]
        public void TheClockCountsTheSessionTimeDownAndTellsItsEndOnce()
        {
            using (var program = new RunningProgram(true))
            {
                var clock = program.Resolve<SMKTimeManager>();
                var completed = 0;
                clock.OnExerciseCompleted += () => completed++;

                program.StartFreePractice(("SESSION_TIME", "2"));
                // Sixty frames leave between half a second and a second and a half of the 2 s
                // session, and the end has not been told yet.
                UnityHost.Run(60);
                Assert.InRange(clock.GetRemainingTime(), 0.5f, 1.5f);
                Assert.Equal(0, completed);
                // Accepting the results first runs the exercise to its end; the clock tells that
                // end once and its current time then reads 0.
                program.AcceptResults();
                Assert.Equal(1, completed);
                Assert.Equal(0f, clock.GetCurrentTime());

                program.StartFreePractice(("SESSION_TIME", "0"));
                UnityHost.Run(190);
                Assert.True(clock.IsInfinite);
                Assert.Equal(0f, clock.GetRemainingTime());
                // The 190 frames land between 3 and 3.5 s, and the formatted time shows whole
                // seconds only, so it reads 00:03.
                Assert.InRange(clock.GetCurrentTime(), 3f, 3.5f);
                Assert.Equal("00:03", clock.GetFormattedCurrentTime());
                // SESSION_TIME 0 never ends, so the count stays at the first exercise's one.
                Assert.Equal(1, completed);
                program.EndExercise();
            }
        }
    }
}
