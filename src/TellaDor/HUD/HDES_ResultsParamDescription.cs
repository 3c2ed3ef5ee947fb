/*
 * Holds the widgets that describe one result parameter: a description root with header, scene and
 * exercise-time rows, the parameter title, text and two sprites, and efficiency and security error
 * images with their texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel de resutlados
    /// </summary>
    public class HDES_ResultsParamDescription : AbstractHComponentDescriptor
    {
        public GameObject DescriptionRoot;
        public Text DescriptionRowHeaderLabel;
        public Text DescriptionsRowSceneText;
        public Text DescriptionsRowExerciseTimeText;
        public Text ParamTitle;
        public Text ParamDescription;
        public Image ParamSprite;
        public Image ParamMiniSprite;
        public Image EfficiencyErrorImage;
        public Image SecurityErrorImage;
        public Text EfficiencyErrorText;
        public Text SecurityErrorText;
    }
}
