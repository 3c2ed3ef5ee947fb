/*
 * Test panel for the injected global locution service. On each GUI pass it shows the culture of
 * the loaded voice, lists every voice the RT-Voice Speaker reports, and offers a text area, a rate
 * control and a Play button. Play sends the current rate to the service and then speaks the typed
 * text as a Locution, so the rate chosen on screen applies to that playback.
 */
using System;
using System.Globalization;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;
using TellaDor.Services.Locutions;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class LocutionWindow : BaseWindow
    {
        public float LocutionRate = 1;
        [Inject] private IGlobalLocutionService locutionService;
        private string LocutionText;

        protected override Vector2 WindowSize()
        {
            return new Vector2(250, 350);
        }

        protected override void PrintWindow()
        {
            PrintLoadedLocutions();
            PrintAvaliableLocutions();
            PrintTextArea();
            PrintRateSlider();
            PlayLocution();
        }

        void PrintRateSlider()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Locution Rate");
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal(GUI.skin.box);
            // The slider keeps the rate within 0 to 3; the text field below can replace it with a
            // typed value.
            LocutionRate = GUILayout.HorizontalSlider(LocutionRate, 0, 3);
            // Rounded to two decimals and printed with the invariant culture, so 1.2345 shows as
            // "1.23" with a dot whatever the system locale.
            float rounded = (float)Math.Round(LocutionRate, 2);
            // Text that does not parse keeps the slider's value.
            LocutionRate = float.TryParse(GUILayout.TextField(rounded.ToString(CultureInfo.InvariantCulture), GUILayout.Width(35)), NumberStyles.Float, CultureInfo.InvariantCulture, out var rate) ? rate : LocutionRate;
            // Typed values above 3 are capped to match the slider's range.
            if (LocutionRate > 3) LocutionRate = 3;
            GUILayout.EndHorizontal();
        }

        void PrintTextArea()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Locution Text");
            GUILayout.EndHorizontal();

            // The text area is limited to a fifth of the window height: 0.2 × 350 = 70 pixels.
            LocutionText = GUILayout.TextArea(LocutionText, GUILayout.MaxHeight(0.2f * WindowSize().y));
        }
        
        private void PrintLoadedLocutions()
        {
            // The culture line is shown only when the service reports a loaded voice.
            if (locutionService.LoadedVoice != null)
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                GUILayout.Label("Loaded Culture: " + locutionService.LoadedVoice.Culture);
                GUILayout.EndHorizontal();
            }
        }

        private void PrintAvaliableLocutions()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Avaliable Cultures");
            GUILayout.EndHorizontal();

            foreach (var voice in Speaker.Voices)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label($"{voice.Culture} ({voice.Gender.ToString().ToLower()})");
                GUILayout.EndHorizontal();
            }
        }

        private void PlayLocution()
        {
            if (GUILayout.Button("Play Locution"))
            {
                // The rate is set before Speak so that this locution uses it.
                locutionService.SetLocutionRate(LocutionRate);
                locutionService.Speak(new Locution("TestingRate", LocutionText));
            }
        }
    }
}
