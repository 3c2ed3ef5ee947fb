/*
 * Holds the exercise timer's minute and second digit slots and a time bar with its empty and full
 * positions.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_LSP_ExerciseTime : AbstractHComponentDescriptor
    {
        public Text[] MinutesSlot;
        public Text[] SecondsSlot;
        [FormerlySerializedAs("Bar")] public Image TimeBar;

        public float EmptyPosition;
        public float FullPosition;
    }
}
