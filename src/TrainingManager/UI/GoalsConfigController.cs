/*
 * Keeps a list of goal rows in step with the goals of the exercise held by the Training Manager
 * editor service. Loading an exercise or starting a new one clears the rows and builds one per
 * goal. When a row finishes an edit, its text is written as an exercise locution and its
 * repetitions go to the goals manager. Deleting a row removes both and destroys it. GoalEdited and
 * GoalDeleted let other panels follow the rows.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using Zenject;

namespace TrainingManager.UI
{
    /// <summary>
    /// Goals configuration of the exercise: one row (GoalConfController) per goal, added, edited and deleted by the
    /// user and written to the exercise (the goal, and its text as a locution of the exercise).
    /// </summary>
    public class GoalsConfigController : MonoBehaviour
    {
        private const string GoalAliasPrefix = "goal_";

        public event Action<GameObject> GoalEdited;
        public event Action<GameObject> GoalDeleted;

        [SerializeField]
        private GameObject goalPrefab;

        [SerializeField]
        private Transform goalsParent;

        private readonly List<GameObject> _goals = new List<GameObject>();
        private readonly TrainingManagerEditorGoalsManager _goalsManager = new TrainingManagerEditorGoalsManager();
        private TrainingManagerEditorGlobalService _tmGlobalService;

        public List<GameObject> GoalList { get { return _goals; } }

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tgc)
        {
            // The service must be the concrete TrainingManagerEditorGlobalService; any other type
            // gives null here.
            _tmGlobalService = tgc as TrainingManagerEditorGlobalService;
            _tmGlobalService.OnLoadExerciseTemplateSuccess += LoadGoals;
            _tmGlobalService.OnNewExercise += LoadGoals;
        }

        private void OnDestroy()
        {
            _tmGlobalService.OnLoadExerciseTemplateSuccess -= LoadGoals;
            _tmGlobalService.OnNewExercise -= LoadGoals;
        }

        private void LoadGoals()
        {
            // Iterates a copy because RemoveRow removes from _goals.
            foreach (GameObject goal in _goals.ToArray())
            {
                RemoveRow(goal);
            }

            _goalsManager.Init(_tmGlobalService.Exercise);
            foreach (TMGoal goal in _tmGlobalService.Exercise.TrainingManagerExercise.Goals)
            {
                TMText text = _tmGlobalService.GetLocution(goal.Alias);
                // The locution stored under the goal's alias wins over the text stored in the goal
                // itself.
                GameObject row = CreateRow(goal.Alias, ObjectUtil.IsNotNull(text) ? text.Text : goal.Text, goal.Repetitions);
                if (ObjectUtil.IsNotNull(GoalEdited)) GoalEdited(row);
            }
        }

        public void AddGoal()
        {
            int index = 1;
            // An alias is skipped if it is already in the exercise or belongs to a row not yet
            // edited, since rows are only written on EditGoal. For example, with goal_1 saved and
            // an unedited goal_2 row, the new row gets goal_3.
            while (ObjectUtil.IsNotNull(_goalsManager.GetItem(GoalAliasPrefix + index)) || _goals.Exists(row => row.GetComponent<GoalConfController>().Alias == GoalAliasPrefix + index))
            {
                index++;
            }
            CreateRow(GoalAliasPrefix + index, string.Empty, 1);
        }

        public void EditGoal(GameObject row)
        {
            GoalConfController goal = row.GetComponent<GoalConfController>();
            // A blank or non-numeric repetitions field reaches the goals manager as 0.
            _tmGlobalService.AddOrModifyExerciseLocution(goal.Alias, goal.Title.text, false);
            _goalsManager.AddOrModify(goal.Alias, goal.RepetitionsCount);
            if (ObjectUtil.IsNotNull(GoalEdited)) GoalEdited(row);
        }

        public void DeleteGoal(GameObject row)
        {
            GoalConfController goal = row.GetComponent<GoalConfController>();
            _goalsManager.DeleteItem(goal.Alias);
            _tmGlobalService.DeleteLocution(goal.Alias);
            RemoveRow(row);
        }

        private GameObject CreateRow(string alias, string title, int repetitions)
        {
            GameObject row = Instantiate(goalPrefab, goalsParent);
            row.GetComponent<GoalConfController>().Init(this, alias, title, repetitions);
            _goals.Add(row);
            return row;
        }

        private void RemoveRow(GameObject row)
        {
            _goals.Remove(row);
            // Raised before Destroy, so listeners still get the row.
            if (ObjectUtil.IsNotNull(GoalDeleted)) GoalDeleted(row);
            Destroy(row);
        }
    }
}
