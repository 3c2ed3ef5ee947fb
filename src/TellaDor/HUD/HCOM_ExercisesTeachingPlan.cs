using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Teaching plan menu: a button of each course of the student's teaching plan (the login's exercises, in the
    /// free practice's screen data), each followed by a button of each of its exercises. A course's button stores the
    /// course for the confirmation (gCourseInfo), an exercise's button the exercise's id in the context.
    /// </summary>
    public class HCOM_ExercisesTeachingPlan : AbstractHComponent
    {
        private const string LOG_TAG = "HCOM_ExercisesTeachingPlan";

        private HDES_ExercisesTeachingPlan teachingPlanDescriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            teachingPlanDescriptor = (HDES_ExercisesTeachingPlan)descriptor;
        }

        public override void ShowComponent(object screenData)
        {
            // The buttons of the last show go.
            HUDTools.DestroyChildren(teachingPlanDescriptor.GridGameObject.transform);
            FreePracticeScreenData freePractice = screenData as FreePracticeScreenData;
            // Without the student's courses nothing is built and base.ShowComponent is not called.
            if (ObjectUtil.IsNull(freePractice) || ObjectUtil.IsNull(freePractice.Exercises) || ObjectUtil.IsNull(freePractice.Exercises.Course))
            {
                Debug.LogError(LOG_TAG + " Teaching plan shown without the student's courses");
                return;
            }

            // The buttons in the grid's order, then the back button, go up and down in turn.
            List<Selectable> buttons = new List<Selectable>();
            foreach (Course course in freePractice.Exercises.Course)
            {
                // The element to create is named by the data's runtime type, so courses and
                // exercises each get their own kind of button.
                HWidget courseButton = _guiService.CreateHUDElement(course.GetType().ToString(), teachingPlanDescriptor.GridGameObject.gameObject);
                courseButton.ApplyData(course);
                buttons.Add(courseButton.GetComponent<Selectable>());
                // A course whose exercise list is null still gets its own button, with no exercise
                // buttons under it.
                foreach (Exercises.Exercise exercise in course.Exercise ?? new Exercises.Exercise[0])
                {
                    HWidget exerciseButton = _guiService.CreateHUDElement(exercise.GetType().ToString(), teachingPlanDescriptor.GridGameObject.gameObject);
                    exerciseButton.ApplyData(exercise);
                    buttons.Add(exerciseButton.GetComponent<Selectable>());
                }
            }
            buttons.Add(teachingPlanDescriptor.BackButton);
            HUDNavigation.LinkVertically(buttons);

            // The list always ends with the back button, so index 0 exists even with no courses;
            // otherwise the first course's button is selected.
            EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
            base.ShowComponent();
        }
    }
}
