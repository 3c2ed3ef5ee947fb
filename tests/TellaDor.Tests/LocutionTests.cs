using TellaDor.Services.Locutions;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The locution service: GlobalLocutionService speaks a localized text through the RT-Voice voice.
    public class LocutionTests
    {
        [Fact]
        public void SpeakingAKeySaysItsLocalizedTextAndFiresStartedThenCompleted()
        {
            using (var program = new RunningProgram())
            {
                var locutions = program.Resolve<IGlobalLocutionService>();
                int started = 0, completed = 0;
                locutions.OnSpeakStarted += () => started++;
                locutions.OnSpeakCompleted += () => completed++;

                // RT-Voice is called synchronously, so the spoken text is logged and
                // OnSpeakStarted has fired before Speak returns; completion takes frames.
                locutions.Speak("error_code");

                Assert.Contains("RT-Voice speaks: Código de error", program.Log);
                Assert.Equal((1, 0), (started, completed));
                Assert.True(UnityHost.RunUntil(() => completed == 1, 600));
                // Running frames until completion does not fire the start event a second time.
                Assert.Equal(1, started);
            }
        }
    }
}
