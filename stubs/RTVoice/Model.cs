// Stand-in for RT-Voice's model (Crosstales.RTVoice.Model: Voice, Wrapper, Enum.Gender): a voice of the
// machine and one speech request.
using Crosstales.RTVoice.Model.Enum;

namespace Crosstales.RTVoice.Model
{
    public class Voice
    {
        public Voice(string name, string culture, Gender gender)
        {
            Name = name;
            Culture = culture;
            Gender = gender;
        }

        public string Name { get; }
        public string Culture { get; }
        public Gender Gender { get; }

        public override string ToString()
        {
            return Name + " (" + Culture + ", " + Gender + ")";
        }
    }

    public class Wrapper
    {
        internal Wrapper(string text, Voice voice, float rate)
        {
            Uid = System.Guid.NewGuid().ToString();
            Text = text;
            Voice = voice;
            Rate = rate;
        }

        public string Uid { get; }
        public string Text { get; }
        public Voice Voice { get; }
        public float Rate { get; }
    }
}

namespace Crosstales.RTVoice.Model.Enum
{
    public enum Gender
    {
        MALE,
        FEMALE,
        UNKNOWN
    }
}
