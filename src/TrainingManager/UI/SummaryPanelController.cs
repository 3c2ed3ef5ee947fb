/*
 * Builds a read-only summary of the exercise being edited: title, description and time limit, one
 * colored rich-text line per parameter group, an advanced configuration line, and one row per goal
 * and infraction. Awake decides which toggle-group lines appear from the parameters of the first
 * product exercise's template, and OnEnable rebuilds every line from the current editor state.
 * Later changes arrive through events: toggle groups and the advanced config call their refresh
 * methods, and the goal and infraction controllers report edits and deletions, which the two
 * dictionaries map from each source row to its instantiated summary row.
 */
using System;
using System.Collections.Generic;
using Leap.Unity;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class SummaryPanelController : MonoBehaviour
    {

        /// <summary>
        /// Serializable so the inspector can pair each toggle group controller with the summary
        /// text that shows its selection.
        /// </summary>
        [Serializable]
        public class ToggleSummaryDictionary : SerializableDictionary<ToggleGroupController, TextMeshProUGUI> { }

        #region Inspector / Properties

        [Header("Global Parameters")]
        [SerializeField]
        private TextMeshProUGUI summaryTitleText;
        [SerializeField]
        private TextMeshProUGUI summaryDescriptionText;
        [SerializeField]
        private TextMeshProUGUI summaryTimerText;

        [SerializeField]
        private TextMeshProUGUI titleText;
        [SerializeField]
        private TextMeshProUGUI descriptionText;

        [Header("Toggle Group Controllers")]
        [SerializeField]
        private ToggleSummaryDictionary ToggleGroupDict;

        [Header("Advanced Configuration")]
        [SerializeField]
        private TextMeshProUGUI advancedConfigText;

        [SerializeField]
        private AdvancedVehicleConfig advancedConfigGroup;

        [Header("Goals")]
        [SerializeField]
        private GameObject goalSummaryPrefab;
        [SerializeField]
        private GameObject goalsParent;
        [SerializeField]
        private GoalsConfigController goalsController;

        [Header("Infractions")]
        [SerializeField]
        private GameObject infractionSummaryPrefab;
        [SerializeField]
        private GameObject infractionsParent;
        [SerializeField]
        private InfractionsConfigController infractionsController; 

        #endregion


        #region Private fields

        /// <summary>
        /// Keyed by the goal or infraction object from the config controller and valued by the
        /// summary row created for it, so repeat edits update a row instead of adding one.
        /// </summary>
        private Dictionary<GameObject, GameObject> goalDict = new Dictionary<GameObject, GameObject>();
        private Dictionary<GameObject, GameObject> infractionDict = new Dictionary<GameObject, GameObject>();

        /// <summary>
        /// Subset of ToggleGroupDict kept by FilterToggleGroupParams; only these groups are
        /// refreshed and listened to.
        /// </summary>
        private ToggleSummaryDictionary activeParameters = new ToggleSummaryDictionary();

        private TrainingManagerEditorGlobalService tmGlobalService;

        #endregion

        #region Binding / LifeCycle

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tgc)
        {
            // Null if the injected service is not the concrete type, which the Configuration,
            // Exercise and Localization members used below require.
            tmGlobalService = tgc as TrainingManagerEditorGlobalService;

            goalsController.GoalEdited += OnGoalEdited;
            goalsController.GoalDeleted += OnGoalDeleted;

            infractionsController.InfractionEdited += OnInfractionEdited;
            infractionsController.InfractionDeleted += OnInfractionDeleted;
            // Registers RefreshAdvancedConfig as the listener, so it receives an
            // AdvancedVehicleConfig each time the event fires.
            advancedConfigGroup.OnToggleValueChanged.AddListener(RefreshAdvancedConfig);
        }

        private void Awake()
        {
            // FilterToggleGroupParams reads the injected service, so Construct must have run; both
            // filters run once, so later activation changes are not reflected.
            this.FilterToggleGroupParams();
            this.FilterAdvancedConfigParameters();

        }

        private void OnEnable()
        {
            // Everything is rebuilt on each enable; LoadGoals and LoadInfractions reuse the edit
            // handlers, so rows already in the dictionaries are updated rather than duplicated.
            RefreshGlobalParameters();
            RefreshAdvancedConfig(advancedConfigGroup);
            RefreshToggleGroups();

            LoadGoals();
            LoadInfractions();
        }

        private void OnDestroy()
        {
            goalsController.GoalEdited -= OnGoalEdited;
            goalsController.GoalDeleted -= OnGoalDeleted;
            infractionsController.InfractionEdited -= OnInfractionEdited;
            infractionsController.InfractionDeleted -= OnInfractionDeleted;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// This method is used to activate those params included in the specific exercise. By default, all params are active.
        /// </summary>
        private void FilterToggleGroupParams()
        {
            // Reads the template of ProductExercises[0] only, so that list must be non-empty;
            // other product exercises do not affect which lines show.
            Param[] parameters = tmGlobalService.Configuration.ExerciseTemplatesDB[tmGlobalService.Configuration.ProductExercises[0]].Parameters;

            foreach (var toggleGroup in ToggleGroupDict)
            {
                var activate = false;
                foreach (var param in parameters)
                {
                    // A group is kept when any template parameter key equals its ParamToPopulate
                    // exactly.
                    if (param.key == toggleGroup.Key.ParamToPopulate)
                    {
                        activate = true;
                    }
                }

                if (activate)
                {
                    // Only kept groups get the refresh listener, which guarantees
                    // RefreshToggleGroup finds them in activeParameters.
                    toggleGroup.Key.OnToggleValueChanged.AddListener(RefreshToggleGroup);
                    activeParameters.Add(toggleGroup.Key, toggleGroup.Value);
                }
                else
                {
                    toggleGroup.Value.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// This method is used to deactivate the advanced config summary is the element is inactive. By default, the advanced config element is active.
        /// </summary>
        private void FilterAdvancedConfigParameters()
        {
            // isActiveAndEnabled is read during Awake, so the line stays hidden even if the config
            // group is activated later.
            if (!advancedConfigGroup.isActiveAndEnabled)
            {
                advancedConfigText.gameObject.SetActive(false);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Title and description are copied from the editor's display texts, not from the service.
        /// </summary>
        public void RefreshGlobalParameters()
        {
            // ========= Title =========
            summaryTitleText.text = titleText.text;

            // ========= Description =========           
            summaryDescriptionText.text = descriptionText.text;

            // ========= TimeLimit ========= 
            bool infinite_time = tmGlobalService.Exercise.ExerciseTime == 0;

            // ======== Infinite Time ========
            string infiniteTime = tmGlobalService.Localization.Get("locution_1941");

            // ======== Time Limit ========
            string timeLimitText = (tmGlobalService.Exercise.ExerciseTime / 60).ToString() + " " + tmGlobalService.Localization.Get("locution_1579");

            // An ExerciseTime of 0 shows the infinite-time label; otherwise the time is divided by
            // 60 before the unit label, so 600 shows "10" followed by that label.
            summaryTimerText.text = infinite_time ? infiniteTime : timeLimitText;
        }

        private void RefreshToggleGroups()
        {
            foreach (var toggleGroup in activeParameters)
            {
                RefreshToggleGroup(toggleGroup.Key);
            }
        }

        private void RefreshToggleGroup(ToggleGroupController tg)
        {
            var options = tg.Options;

            string selectedText = string.Empty;

            // TextMeshPro color tags: a blue upper-cased title and colon, then the selected labels
            // in grey, e.g. "MODE: Day, Rain.".
            selectedText += "<color=#007DBA>" + tg.TitleText.text.ToUpper() + ": ";
            selectedText += "<color=#424242>" + SelectedOptionsToString(options.ToArray());

            activeParameters[tg].text = selectedText;
        }

        public void RefreshAdvancedConfig(AdvancedVehicleConfig advancedConfig)
        {
            // GetComponentsInChildren skips inactive objects, so hidden toggles under ChildPanel
            // are not listed even if on.
            Toggle[] options = advancedConfig.ChildPanel.GetComponentsInChildren<Toggle>();

            string selectedText = string.Empty;

            selectedText += "<color=#007DBA>" + advancedConfig.TitleText.text.ToUpper() + ": ";
            selectedText += "<color=#424242>" + SelectedOptionsToString(options);

            advancedConfigText.text = selectedText;
        }

        private string SelectedOptionsToString(Toggle[] options)
        {
            List<Toggle> selectedOptions = new List<Toggle>();

            // Keeps toggles that are on; the loop below then joins their ExerciseToggle labels,
            // which every toggle passed in must carry.
            foreach (var option in options)
            {
                if (option.isOn)
                {
                    selectedOptions.Add(option);
                }
            }

            string selectedText = string.Empty;

            for (int i = 0; i < selectedOptions.Count; i++)
            {
                if (selectedOptions[i].isOn)
                {
                    ExerciseToggle et = selectedOptions[i].GetComponent<ExerciseToggle>();
                    selectedText += et.Label.text;

                    // A period follows the last label and commas separate the others, so on, off,
                    // on toggles labelled A, B, C give "A, C."; no selection gives an empty
                    // string.
                    if (i == selectedOptions.Count - 1)
                    {
                        selectedText += ".";
                    }
                    else
                    {
                        selectedText += ", ";
                    }
                }
            }

            return selectedText;
        }

        private void OnGoalEdited(GameObject goal)
        {

            GoalConfController gc = goal.GetComponent<GoalConfController>();
            // The first edit of a goal creates its summary row; later edits only copy the current
            // title and repetitions.
            if (!goalDict.ContainsKey(goal))
            {
                GameObject go = Instantiate(goalSummaryPrefab, goalsParent.transform);

                GoalSummaryController goalSummary = go.GetComponent<GoalSummaryController>();

                if (ObjectUtil.IsNotNull(goalSummary) && ObjectUtil.IsNotNull(gc))
                {
                    goalSummary.Title.text = gc.Title.text;
                    goalSummary.Repetitions.text = gc.Repetitions.text;
                }

                // Adding the first row shows the container above goalsParent, which is hidden
                // again when OnGoalDeleted empties the dictionary.
                goalDict.Add(goal, go);

                //Initialize Panel Goals y SubTitle
                if (goalDict.Count == 1)
                    goalsParent.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                GoalSummaryController goalSummary = goalDict[goal].GetComponent<GoalSummaryController>();
                goalSummary.Title.text = gc.Title.text;
                goalSummary.Repetitions.text = gc.Repetitions.text;
            }
        }

        private void OnGoalDeleted(GameObject goal)
        {
            if (goalDict.ContainsKey(goal))
            {
                // Unknown goals are ignored; the row object is destroyed before its entry is
                // removed.
                Destroy(goalDict[goal]);
                goalDict.Remove(goal);

                //if lenght==0 Desactive the panel goals y Subltitle
                if (goalDict.Count==0)
                    goalsParent.transform.parent.gameObject.SetActive(false);
            }
        }

        private void LoadGoals()
        {
            // Replays every existing goal through the edit handler to sync rows when the panel is
            // enabled.
            foreach (var goal in goalsController.GoalList)
            {
                OnGoalEdited(goal);
            }
        }
      
        private void OnInfractionDeleted(GameObject infraction)
        {
            // Infraction rows mirror the goal rows: unknown infractions are ignored, and removing
            // the last one hides the container.
            if (!infractionDict.ContainsKey(infraction))
                return;

            Destroy(infractionDict[infraction]);
            infractionDict.Remove(infraction);

            //if lenght==0 Desactive the panel infractions y Subltitle
            if (infractionDict.Count==0)
                infractionsParent.transform.parent.gameObject.SetActive(false);           
        }
  
        private void OnInfractionEdited(GameObject infraction)
        {
           

            InfractionConfController infractionConf = infraction.GetComponent<InfractionConfController>();
            if(!infractionDict.ContainsKey(infraction))
            { 
                GameObject go = Instantiate(infractionSummaryPrefab, infractionsParent.transform);

                // Infraction rows reuse GoalSummaryController: Title shows the selected dropdown
                // option's text and Repetitions shows the points.
                GoalSummaryController infractionSummary = go.GetComponent<GoalSummaryController>();

                if (ObjectUtil.IsNotNull(infractionSummary) && ObjectUtil.IsNotNull(infractionConf))
                {
                    TMP_Dropdown dropdown = infractionConf.InfractionDropdown;
                    infractionSummary.Title.text = dropdown.options[dropdown.value].text; 
                    infractionSummary.Repetitions.text = infractionConf.Points.text;                 
                    
                }                

                infractionDict.Add(infraction, go);

                //Initialize Panel Infractions y Subtitle
                if (infractionDict.Count == 1)
                    infractionsParent.transform.parent.gameObject.SetActive(true);
            }                
            else
            {
                GoalSummaryController infractionSummary = infractionDict[infraction].GetComponent<GoalSummaryController>();
                TMP_Dropdown dropdown = infractionConf.InfractionDropdown;
                infractionSummary.Title.text = dropdown.options[dropdown.value].text;
                infractionSummary.Repetitions.text = infractionConf.Points.text;                    
            }            
        }

        private void LoadInfractions()
        {
            foreach (var infraction in infractionsController.InfractionList)
            {
                OnInfractionEdited(infraction);
            }
        }

        #endregion
    }

}
