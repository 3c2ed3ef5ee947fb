/*
 * Infraction popup that tints the category icon after the base popup is shown. It uses
 * InfractionCategoryColor for the Norma category and PraxisCategoryColor for any other. The data
 * passed must be an InfractionPopupData, or the cast throws.
 */
using System;
using TellaDor.Managers;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Windows;

namespace TellaDor.HUD
{
    public class InfractionPopup : SimplePopup
    {
        public Image InfractionCategoryIcon;
        public Color InfractionCategoryColor;
        public Color PraxisCategoryColor;

        public override void Show(IPopupData data, Func<string, bool> callback)
        {
            base.Show(data, callback);

            var infractionData = (InfractionPopupData) data;
            InfractionCategoryIcon.color = infractionData.InfractionCategory == Category.Norma ? InfractionCategoryColor : PraxisCategoryColor;
        }
    }

}
