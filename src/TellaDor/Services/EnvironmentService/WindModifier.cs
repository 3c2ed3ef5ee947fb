/*
 * Wind settings for the environment service: a ModifierEnvironment that reports WIND as its type
 * and holds a list of Sets, each with an intensity, direction vectors and the modifiers it needs.
 * Construction sizes both lists from the TIntensity and TDirection enumerations, so a fresh
 * instance holds four Sets of four zero vectors each.
 */
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    [System.Serializable]
    public partial class WindModifier : ModifierEnvironment
    {
        [SerializeField] private List<Sets> _sets;

        private WindModifier()
        {
            _modifierType = EnvironmentParams.TModifiers.WIND;

            // No value has been assigned to _sets at this point, so a new instance gets one
            // default Sets per TIntensity member.
            if (_sets == null)
            {
                var values = System.Enum.GetValues(typeof(EnvironmentParams.TIntensity));

                _sets = new List<Sets>();

                for (int i = 0; i < values.Length; i++)
                {
                    _sets.Add(new Sets());
                }
            }
        }

        public List<Sets> SetsModifier
        {
            get { return _sets; }
            // The list is stored as given; nothing here checks that it still holds one entry per
            // intensity.
            set {  _sets = value; }
        }

        [System.Serializable]
        public partial class Sets
        {
            [Tooltip("Intensidad del viento")]
            [SerializeField] private float _intensityWind;
            [SerializeField] private List<Vector3> _directionWind;
            [SerializeField] protected List<ModifierEnvironment> _modifiersNeeded;

            public Sets()
            {
                // Each Sets starts with its own empty list of required modifiers.
                _modifiersNeeded = new List<ModifierEnvironment>();

                if (_directionWind == null)
                {
                    // One zero Vector3 per TDirection member, so the list starts with four
                    // entries.
                    var values = System.Enum.GetValues(typeof(EnvironmentParams.TDirection));
                    _directionWind = new List<Vector3>();
                    for (int i = 0; i < values.Length; i++)
                    {
                        _directionWind.Add(new Vector3());                     
                    }
                }
               
            }

            public List<Vector3> DirectionWind
            {
                get { return _directionWind; }
            }

            public float IntensityWind
            {
                get { return _intensityWind; }
            }

            public List<ModifierEnvironment> ModifiersNeeded
            {
                get { return _modifiersNeeded; }
                set { _modifiersNeeded = value; }
            }
        }

        /// <summary>
        /// Returns the WIND value that the constructor stores.
        /// </summary>
        public override EnvironmentParams.TModifiers ModifierType
        {
            get { return _modifierType;  } 
        }
    }
}
