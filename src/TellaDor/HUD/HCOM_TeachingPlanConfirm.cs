/*
 * Shows the teaching plan confirmation panel: it fills in the course name and the name and
 * description of the current exercise, and adds one row per training objective. The exercise is
 * the course exercise whose ID matches the "ExerciseID" variable in the context service.
 * Objectives come from the training manager service and are turned into key/value pairs of alias
 * and repetition count before being shown. InitializeComponent must run before ShowComponent,
 * which also moves input focus to the accept or cancel control.
 */
using Exercises;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System.Linq; 
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_TeachingPlanConfirm : AbstractHComponent
    {
        IConfiguration                  _configuration                  ;
        IContextService                 _contextService                 ;
        ITrainingManagerGlobalService   _trainingManagerGlobalService   ;
        ParamDB                         _paramDB                        ;

        protected HDES_TeachingPlanConfirm _teachingPlanDescriptor      ;


        /// <summary>
        /// Zenject calls this after construction to supply the services used while showing.
        /// </summary>
        [Inject]
        void PostInject(IConfiguration configuration, IContextService contextService, ITrainingManagerGlobalService trainingManagerGlobalService)
        {
            _configuration = configuration;
            _contextService = contextService;
            _trainingManagerGlobalService = trainingManagerGlobalService;
        }


        override public void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _teachingPlanDescriptor = (HDES_TeachingPlanConfirm)descriptor;
        }

        override public void ShowComponent(object screenData)
        {
            // This is a direct cast, so data of another type throws. Null passes through and is
            // caught by the check that follows.
            HUDTeachingPlanScreenData _screenData = (HUDTeachingPlanScreenData)screenData;
            if (_screenData.IsNotNull())
            {
                _teachingPlanDescriptor.courseText.text       = _screenData.course.Name;
                // The exercise is found by comparing each ID with the context's "ExerciseID"
                // string; the same search is run again for the description.
                _teachingPlanDescriptor.exerciseText.text     = _screenData.course.Exercise.ToList().Find(x => x.ID.Equals(_contextService.GetVariableValue<string>("ExerciseID"))).Name;
                _teachingPlanDescriptor.descriptionText.text  = _screenData.course.Exercise.ToList().Find(x => x.ID.Equals(_contextService.GetVariableValue<string>("ExerciseID"))).Description;
            }

            // Goal rows are built even when the screen data is null, because they depend only on
            // the training manager service.
            CreateGoalParameters();

            EventSystem.current.SetSelectedGameObject(firtSelectedObject);
        }

        void CreateGoalParameters()
        {
            // With no objectives the method returns early and adds no rows to the goal grid.
            if (_trainingManagerGlobalService.GetObjectives().Count == 0)
                return;

            Param[] goalArray = ConvertToParameter(_trainingManagerGlobalService.GetObjectives().ToArray());

            GameObject fieldPrefab = Resources.Load<GameObject>("XMLParamsInfoButton");

            foreach (Param goalParam in goalArray)
            {
                GameObject            newChild = HUDTools.AddChild(_teachingPlanDescriptor.gridGoals.gameObject, fieldPrefab);
                HDES_InfoParam goalInfo  = newChild.GetComponent<HDES_InfoParam>();

                if (goalInfo != null)
                {
                    // Set Title
                    goalInfo.m_Title.text = Localization.Get(goalParam.key);

                    if (goalParam.value.IsNotNull())
                    {
                         goalInfo.SetParamValue(goalParam.value);
                    }
                }
            }
        }

        /// <summary>
        /// Maps each goal, by index, to a Param that holds its alias and its repetitions as a
        /// string; for example, a goal with 3 repetitions gets the value "3".
        /// </summary>
        private Param[] ConvertToParameter(TrainingManager.TMGoal[] tMGoal)
        {
            Param[] paramArray = new Param[tMGoal.Length];
            for (int i = 0; i < tMGoal.Length; i++)
            {
                paramArray[i] = new Param(tMGoal[i].Alias, tMGoal[i].Repetitions.ToString());
            }
            return paramArray;
        }


        /// <summary>
        /// Focus fallback order: the accept selectable, then the cancel selectable, then this
        /// component's GameObject.
        /// </summary>
        public GameObject firtSelectedObject
        {
            get
            {

                if (_teachingPlanDescriptor.acceptSelectable != null)
                    return _teachingPlanDescriptor.acceptSelectable.gameObject.gameObject;

                else if (_teachingPlanDescriptor.cancelSelectable != null)
                    return _teachingPlanDescriptor.cancelSelectable.gameObject;

                return gameObject;
            }
        }

    }
}
