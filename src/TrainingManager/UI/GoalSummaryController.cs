using TMPro;
using UnityEngine;

namespace TrainingManager.UI
{
    /// <summary>
    /// A line of the summary of the exercise's goals or infractions: its title and its repetitions (or points).
    /// </summary>
    public class GoalSummaryController : MonoBehaviour
    {
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Repetitions;
    }
}
