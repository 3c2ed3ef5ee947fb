using System.Collections.Generic;
using System.Linq;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;
using Crosstales.RTVoice.Model.Enum;
using TellaDor.Services.Locutions;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The locution service of the program (a global service that the global orchestrator initializes) on a machine with
    // three voices (what RT-Voice would find on it).
    public class LocutionServiceTests
    {
        // The configuration's TTS language (es-MX) picks its voice; localized keys and texts of their own are spoken one
        // after the other; a locution without text takes its key's localized text, a key that the localization lacks is
        // spoken as it is; Stop silences the voice. A language without a voice of its own falls back on a voice of its
        // base language, and one without any keeps the voice.
        [Fact]
        public void TheServiceSpeaksLocalizedTextsWithTheVoiceOfTheLanguage()
        {
            // Helena (es-ES) is listed first, so the check on Sabina shows the pick goes by the
            // full es-MX tag and not by list order or base language.
            var sabina = new Voice("Microsoft Sabina", "es-MX", Gender.FEMALE);
            var zira = new Voice("Microsoft Zira", "en-US", Gender.FEMALE);
            var machine = new[] { new Voice("Microsoft Helena", "es-ES", Gender.FEMALE), sabina, zira };
            var voices = new List<Voice>();
            // Records the voice of every speech RT-Voice starts, so the voice check below covers
            // each locution.
            SpeakStart started = wrapper => voices.Add(wrapper.Voice);
            try
            {
                // The voices are added in setUp, before the service starts, because the voice is
                // chosen and logged when the service is resolved.
                using (var program = new RunningProgram(setUp: () => Speaker.Voices.AddRange(machine)))
                {
                    var locutions = program.Resolve<IGlobalLocutionService>();
                    Assert.Contains("IGlobalLocutionService TTS Voice: Microsoft Sabina (es-MX, FEMALE)", program.Log);
                    // Subscribed after the voice check, so only the speeches below are recorded.
                    Speaker.OnSpeakStart += started;
                    int completed = 0;
                    locutions.OnSpeakCompleted += () => completed++;

                    locutions.Speak("error_code");
                    locutions.Speak(new Locution("greeting", "Buenos días"));
                    locutions.Speak(new Locution("error_code", string.Empty));
                    locutions.Speak("Locution_9999");
                    // Speaking is already true right after queuing, before any frame has run.
                    Assert.True(locutions.IsSpeaking);
                    // The 1200 is only a limit: the test fails if the four completions have not
                    // all arrived by then.
                    Assert.True(UnityHost.RunUntil(() => completed == 4, 1200));
                    Assert.Equal(new[] { "Código de error", "Buenos días", "Código de error", "Locution_9999" },
                        program.Log.Where(l => l.StartsWith("RT-Voice speaks: ")).Select(l => l.Substring("RT-Voice speaks: ".Length)));
                    // Assert.All passes on an empty list, so this check relies on the four
                    // speeches confirmed above.
                    Assert.All(voices, voice => Assert.Same(sabina, voice));

                    locutions.Speak(new Locution("long", "Una locución bastante larga que se calla antes de terminar"));
                    // Stop counts as a completion: the count reaches 5 at once, with no frames
                    // run.
                    locutions.Stop();
                    Assert.False(locutions.IsSpeaking);
                    Assert.Equal(5, completed);

                    // en-GB has no voice of its own, so the service falls back on the en-US voice;
                    // fr-FR has none at all, so the voice stays as it was.
                    locutions.SetLanguague("en-GB");
                    Assert.Same(zira, locutions.LoadedVoice);
                    locutions.SetLanguague("fr-FR");
                    Assert.Same(zira, locutions.LoadedVoice);
                }
            }
            finally
            {
                // Speaker is static: without this cleanup, the handler, any ongoing speech and the
                // three voices would carry over into other tests.
                Speaker.OnSpeakStart -= started;
                Speaker.Silence();
                foreach (var voice in machine)
                {
                    Speaker.Voices.Remove(voice);
                }
            }
        }
    }
}
