/*
 * Describes the in-game goals panel as a panel object plus a list of UIGoal rows. Each row wraps a
 * root object, name and value labels and a check mark image. MaxObjectives is a constant of ten
 * for callers to use.
 */
namespace TellaDor.HUD
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_IG_GoalsPanel : AbstractHComponentDescriptor
    {
        public GameObject panel;
        public const int MaxObjectives = 10;
        public List<UIGoal> goals = new List<UIGoal>();
    }

    [System.Serializable]
    public class UIGoal
    {
        public GameObject root;
        public Text goalName;
        public Text goalValue;
        public Image check;

        /// <summary>
        /// Toggles the whole row through its root object.
        /// </summary>
        public void SetActive(bool set)
        {
            root.SetActive(set);
        }

        public void SetGoalName(string name)
        {
            goalName.text = name;
        }

        /// <summary>
        /// Pads each number to at least two digits, so 3 and 10 give "03/10". The check is shown
        /// once currentValue reaches or passes goal, for example at 10/10 or 12/10.
        /// </summary>
        public void SetGoalValue(int currentValue, int goal)
        {
            goalValue.text = string.Format("{0:00}/{1:00}", currentValue, goal);
            check.gameObject.SetActive(currentValue >= goal);
        }
    }
}
