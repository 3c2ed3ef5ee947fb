using System.Linq;
using TellaDor;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor{
    public static class HudUtils{

        //Exceptions to the default override, to apply Bureau Italic to numbers and change to LowMiddle aligment to letters.
        public static readonly string[] BureauFontNumberExclusion = { "1" };

        /// <summary>
        /// Exact whole-string match: with { "1" }, "1" gets the exception anchor but "10" gets the
        /// normal one.
        /// </summary>
        public static void SetTextAnchorByNumbers(Text text, string[] numbers, TextAnchor textAnchorNormal, TextAnchor textAnchorException)
        {
            text.alignment = numbers.Contains(text.text) ? textAnchorException : textAnchorNormal;
        }

    }

}
