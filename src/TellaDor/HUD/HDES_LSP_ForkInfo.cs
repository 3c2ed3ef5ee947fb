using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace TellaDor.HUD
{

    public class HDES_LSP_ForkInfo : AbstractHComponentDescriptor
    {
        [Header("Successfull Loads")]
        // Those are fixed to 3 (just the numbers paint)
        public Text SuccessLoads;

        // Toggle the kg or cms calculations
        [Header("Mass Sprites")]
        public Image MassIcon;
        // Those are fixed to 5
        public Text[] MassNumbers;
        public Text MassKgs;

        [Header("Height Sprites")]
        public Image HeightIcon;
        // Those are fixed to 3
        public Text[] HeightNumbers;
        public Text HeightCms;

        private Text[] _allTexts = null;

        public Text[] AllTexts
        {
            get
            {
                // Built on first read, then cached in this order: mass digits, height digits,
                // MassKgs, HeightCms. Later changes to the arrays are not picked up, and a null
                // array makes Concat throw.
                if (_allTexts == null)
                {
                    _allTexts = MassNumbers.Concat(HeightNumbers).Concat(new Text[] { MassKgs, HeightCms }).ToArray();
                }
                return _allTexts;
            }
        }
    }
}
