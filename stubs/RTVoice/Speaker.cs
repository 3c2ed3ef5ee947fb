// Stand-in for Crosstales.RTVoice.Speaker (RT-Voice): the text-to-speech voice. There is no speech
// engine here: a speech writes its text to the log ("RT-Voice speaks: ...") when it starts and lasts as
// long as its words take at 150 words a minute times the rate; speeches are spoken one after the other
// by a hidden MonoBehaviour on the player loop, which fires OnSpeakStart and OnSpeakComplete. The
// machine's voices are those the host adds to Speaker.Voices.
using System.Collections.Generic;
using System.Linq;
using Crosstales.RTVoice.Model;
using UnityEngine;

namespace Crosstales.RTVoice
{
    public delegate void SpeakStart(Wrapper wrapper);

    public delegate void SpeakComplete(Wrapper wrapper);

    public static class Speaker
    {
        private const float WordsPerSecond = 150f / 60f;

        private static readonly Queue<Wrapper> queue = new Queue<Wrapper>();
        private static Wrapper speaking;
        private static float speakingUntil;
        private static SpeechPlayer player;

        public static event SpeakStart OnSpeakStart;
        public static event SpeakComplete OnSpeakComplete;

        public static List<Voice> Voices { get; } = new List<Voice>();

        public static bool isSpeaking
        {
            get { return speaking != null; }
        }

        public static List<Voice> VoicesForCulture(string culture)
        {
            return Voices.Where(v => v.Culture.StartsWith(culture, System.StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Source, pitch, volume and speakImmediately go unused in this stub. RT-Voice applies the
        /// pitch and volume, plays through the given AudioSource, and, when speakImmediately is
        /// false, only prepares that audio without playing it.
        /// </summary>
        public static string Speak(string text, AudioSource source, Voice voice, bool speakImmediately, float rate, float pitch, float volume)
        {
            if (player == null)
            {
                // A new engine (the old player went with its scene objects): what it was saying is gone.
                queue.Clear();
                speaking = null;
                var gameObject = new GameObject("[RT-Voice]");
                gameObject.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(gameObject);
                player = gameObject.AddComponent<SpeechPlayer>();
            }
            var wrapper = new Wrapper(text, voice, rate);
            queue.Enqueue(wrapper);
            if (speaking == null)
            {
                Next();
            }
            return wrapper.Uid;
        }

        // Stops what is being said and forgets what was waiting.
        public static void Silence()
        {
            queue.Clear();
            speaking = null;
        }

        internal static void Update()
        {
            if (speaking != null && Time.realtimeSinceStartup >= speakingUntil)
            {
                var done = speaking;
                speaking = null;
                if (OnSpeakComplete != null)
                {
                    OnSpeakComplete(done);
                }
                if (speaking == null)
                {
                    Next();
                }
            }
        }

        private static void Next()
        {
            if (queue.Count == 0)
            {
                return;
            }
            speaking = queue.Dequeue();
            var words = (speaking.Text ?? string.Empty).Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries).Length;
            speakingUntil = Time.realtimeSinceStartup + words / (WordsPerSecond * Mathf.Max(speaking.Rate, 0.01f));
            Debug.Log("RT-Voice speaks: " + speaking.Text);
            if (OnSpeakStart != null)
            {
                OnSpeakStart(speaking);
            }
        }
    }

    internal sealed class SpeechPlayer : MonoBehaviour
    {
        private void Update()
        {
            Speaker.Update();
        }
    }
}
