using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    /// <summary>
    /// A goal of the goals configuration: its text (a locution of the exercise, under Alias) and its repetitions.
    /// Its edits and its deletion go to the goals configuration.
    /// </summary>
    public class GoalConfController : MonoBehaviour
    {
        public TMP_InputField Title;
        public TMP_InputField Repetitions;

        [SerializeField]
        private Button deleteButton;

        public string Alias { get; private set; }

        public int RepetitionsCount
        {
            get
            {
                int repetitions;
                return int.TryParse(Repetitions.text, out repetitions) ? repetitions : 0;
            }
        }

        public void Init(GoalsConfigController goals, string alias, string title, int repetitions)
        {
            Alias = alias;
            Title.text = title;
            Repetitions.text = repetitions.ToString();

            Title.onEndEdit.AddListener(text => goals.EditGoal(gameObject));
            Repetitions.onEndEdit.AddListener(text => goals.EditGoal(gameObject));
            deleteButton.onClick.AddListener(() => goals.DeleteGoal(gameObject));
        }
    }
}
