// The teaching plan's menu pages (Unity prefabs, not in the sources), built in code as host/HudFreePractice.cs builds
// the free practice screen; DescriptorsToHandler.xml pairs their descriptors with their components (the Common
// section, data/configuration/hud):
// The teaching plan (trigger "TeachingPlan", what the main menu's teaching plan button shows with the login's screen
// data, the product FSM's gLoginResponse): HDES_ExercisesTeachingPlan (HCOM_ExercisesTeachingPlan), the grid where a
// button is made of each course of the student (the HUD element of a Course that DefaultParameters.xml names: a
// HButtonCourseAction, whose click puts the course in the global gCourseInfo) and of each of its exercises (of an
// Exercises.Exercise: a HButtonExerciseAction, whose click puts its id in the context's "ExerciseID" and sends
// TeachingPlanConfirm to the product's FSM), and its back button (BackToMenu).
// The confirmation (trigger "TeachingPlanConfirm", what the product FSM's TeachingPlanConfirm state shows with
// gCourseInfo): HDES_TeachingPlanConfirm (HCOM_TeachingPlanConfirm), the course's and the exercise's names, the
// exercise's description, the goals' grid and its accept button (its click sends SelectExercise: the ExerciseInfo
// state asks the training server for the exercise of the context's "ExerciseID").
using System.Linq;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.Host
{
    public static class HudTeachingPlan
    {
        public const string TeachingPlanScreen = "TeachingPlan";
        public const string TeachingPlanConfirmScreen = "TeachingPlanConfirm";
        public const string CourseButtonPrefab = "HUD_CourseButton";
        public const string ExerciseButtonPrefab = "HUD_ExerciseButton";
        public const string CourseInfoVariable = "gCourseInfo";

        // The product FSM's event of an exercise's button: the confirmation.
        public const string ConfirmEvent = "TeachingPlanConfirm";

        // The teaching plan's screens and buttons; after HudFreePractice.
        public static void Define()
        {
            Hud.AddScreen(TeachingPlanScreen, TeachingPlan());
            Hud.AddScreen(TeachingPlanConfirmScreen, TeachingPlanConfirm());
            UnityHost.AddResource(CourseButtonPrefab, CourseButton());
            UnityHost.AddResource(ExerciseButtonPrefab, ExerciseButton());
        }

        // The product FSM's TeachingPlanConfirm state: the confirmation with the course of gCourseInfo (PlayMaker's
        // globals asset holds the variable).
        internal static FsmStateAction ShowConfirmation()
        {
            var variable = FsmVariables.GlobalVariables.ObjectVariables.FirstOrDefault(v => v.Name == CourseInfoVariable);
            if (variable == null)
            {
                variable = new FsmObject { Name = CourseInfoVariable };
                FsmVariables.GlobalVariables.ObjectVariables = FsmVariables.GlobalVariables.ObjectVariables.Concat(new[] { variable }).ToArray();
            }
            return Hud.ChangeScreen(TeachingPlanConfirmScreen, variable);
        }

        // The teaching plan screen: the grid of the courses and their exercises and the back button.
        private static GameObject TeachingPlan()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + TeachingPlanScreen);
            screen.AddComponent<RectTransform>();
            var menu = Hud.Panel(screen, "ExercisesTeachingPlan").AddComponent<HDES_ExercisesTeachingPlan>();
            menu.GridGameObject = Hud.Ui<VerticalLayoutGroup>(menu.gameObject, "Grid");
            menu.BackButton = HudMenus.FsmEventButton(menu.gameObject, "Back", HudMenus.BackToMenuEvent);
            return screen;
        }

        // The confirmation screen: the course, the exercise, its description, the goals and the accept button.
        private static GameObject TeachingPlanConfirm()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + TeachingPlanConfirmScreen);
            screen.AddComponent<RectTransform>();
            var confirm = Hud.Panel(screen, "TeachingPlanConfirm").AddComponent<HDES_TeachingPlanConfirm>();
            confirm.courseText = Hud.Ui<Text>(confirm.gameObject, "Course");
            confirm.exerciseText = Hud.Ui<Text>(confirm.gameObject, "Exercise");
            confirm.descriptionText = Hud.Ui<Text>(confirm.gameObject, "Description");
            confirm.gridGoals = Hud.Ui<VerticalLayoutGroup>(confirm.gameObject, "Goals");
            confirm.acceptSelectable = HudMenus.FsmEventButton(confirm.gameObject, "Accept", "SelectExercise");
            return screen;
        }

        // A course's button: its name.
        private static GameObject CourseButton()
        {
            var button = Hud.Panel(null, CourseButtonPrefab);
            button.AddComponent<Button>().image = Hud.Ui<Image>(button, "Background");
            var action = button.AddComponent<HButtonCourseAction>();
            action.ButtonTitle = Hud.Ui<Text>(button, "Title");
            TellaDorHost.SetSerializedField(action, "courseData", new CourseInfo { Name = action.ButtonTitle });
            return button;
        }

        // An exercise's button: its name, its type's icon and its passed or failed mark.
        private static GameObject ExerciseButton()
        {
            var button = Hud.Panel(null, ExerciseButtonPrefab);
            button.AddComponent<Button>().image = Hud.Ui<Image>(button, "Background");
            var action = button.AddComponent<HButtonExerciseAction>();
            action.ButtonTitle = Hud.Ui<Text>(button, "Title");
            action.fsmEventName = ConfirmEvent;
            TellaDorHost.SetSerializedField(action, "exerciseData", new ExerciseInfo
            {
                Name = action.ButtonTitle,
                Type = Hud.Ui<Image>(button, "Type"),
                PassedCalification = Hud.Ui<Image>(button, "Passed"),
                NoPassedCalification = Hud.Ui<Image>(button, "NoPassed")
            });
            return button;
        }
    }
}
