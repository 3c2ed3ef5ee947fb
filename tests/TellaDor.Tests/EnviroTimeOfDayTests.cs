using TellaDor.Services.EnvironmentService;
using Xunit;

namespace TellaDor.Tests
{
    // Enviro's time of day behind the checks: the environment service gives Enviro's sky the hour of the daytime's
    // preset (Testland's DaytimeModifier, host/Environment.cs), at the start from the exercise's DAYTIME and at each of
    // the instructor's daytime buttons (the Rewired actions that the instructor post sends).
    public class EnviroTimeOfDayTests
    {
        // DUSK at the start, then the instructor's night and next daytime (dawn); a DAYTIME that is none (NOON) starts
        // the exercise at the day's hour.
        [Fact]
        public void EnvirosTimeOfDayIsTheHourOfTheDaytime()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("DAYTIME", "DUSK"));
                // DUSK's preset hour is 19.5.
                Assert.Equal(19.5f, EnviroSkyMgr.instance.GetTimeOfDay());
                EnvironmentTests.Press(RewiredActions.Environment_SetTimeNight);
                // NIGHT's preset hour is 23.
                Assert.Equal(23f, EnviroSkyMgr.instance.GetTimeOfDay());
                EnvironmentTests.Press(RewiredActions.Environment_ChangeDaytime);
                // The next daytime after NIGHT is DAWN, at hour 7.
                Assert.Equal((EnvironmentParams.TDaytime.DAWN, 7f),
                    (program.Scene.Resolve<IEnvironmentService>().EnvironmentConfig.CurrentDaytime, EnviroSkyMgr.instance.GetTimeOfDay()));
                // The exercise is ended before the next free practice is started.
                program.EndExercise();

                program.StartFreePractice(("DAYTIME", "NOON"));
                // NOON is not a daytime, so it is logged and DAY is used, at hour 13.
                Assert.Contains("EnvironmentService Unknown value [NOON] of exercise parameter DAYTIME, DAY is set", program.Log);
                Assert.Equal(13f, EnviroSkyMgr.instance.GetTimeOfDay());
                program.EndExercise();
            }
        }
    }
}
