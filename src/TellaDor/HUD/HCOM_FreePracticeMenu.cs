using System.Linq;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Free practice menu: a selection button for each parameter of the free practice's exercise (its values from the
    /// parameters database, the exercise's value first), which stores the chosen value here; the accept button saves
    /// them into the context as the exercise's parameters.
    /// </summary>
    public class HCOM_FreePracticeMenu : AbstractParametersHComponent
    {
        private const string LOG_TAG = "HCOM_FreePracticeMenu";

        private HDES_FreePracticeMenu freePracticeDescriptor;

        public override string ComponentID{get{return this.GetType().ToString();}}

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            freePracticeDescriptor = (HDES_FreePracticeMenu)descriptor;
            MenuGrid = freePracticeDescriptor.GridGameObject;
            freePracticeDescriptor.AcceptButton.GetComponent<HButtonAcceptExerciseAction>().ExerciseParametersComponent = this;
        }

        public override void ShowComponent(object screenData)
        {
            // The buttons of the last show go.
            HUDTools.DestroyChildren(MenuGrid.transform);
            FreePracticeScreenData freePractice = screenData as FreePracticeScreenData;
            if (ObjectUtil.IsNull(freePractice))
            {
                Debug.LogError(LOG_TAG + " Free practice menu shown without its screen data");
                return;
            }

            exerciseConfiguration = freePractice.ExerciseConfiguration;
            ParamDB paramDB = _configuration.OriginalSimParametersDB;
            Selectable previous = freePracticeDescriptor.CancelButton;
            GameObject first = null;

            // Values stored by the last show are dropped before this exercise's values are stored.
            _modifiedParameters.Clear();
            foreach (Param exerciseParam in exerciseConfiguration.ExerciseTemplate.Parameters)
            {
                // The parameters that the database doesn't list, or whose value it doesn't (another product's vehicle),
                // keep the exercise's value.
                StoreParameter(exerciseParam.key, exerciseParam.value);
                ExerciseParam param = paramDB.GetClonedParamByID(exerciseParam.key);
                // This is -1 when the database lacks the parameter or none of its values equals
                // the exercise's; such a parameter gets no button.
                int current = param == null ? -1 : System.Array.FindIndex(param.Values, v => v.Value == exerciseParam.value);
                if (current < 0)
                {
                    continue;
                }

                // The values are rotated so the exercise's value comes first and their cyclic
                // order is kept: A,B,C,D with the current at index 2 become C,D,A,B.
                param.Values = param.Values.Skip(current).Concat(param.Values.Take(current)).ToArray();

                HWidget menuButton = _guiService.CreateHUDElement(param.GetType().ToString(), MenuGrid.gameObject);
                menuButton.ParentComponent = this;
                menuButton.ApplyData(param);

                Button button = menuButton.GetComponent<Button>();
                // Navigation is a struct, so it is copied, edited and assigned back; editing
                // previous.navigation in place would not change the button.
                Navigation previousNavigation = previous.navigation;
                previousNavigation.mode = Navigation.Mode.Explicit;
                previousNavigation.selectOnDown = button;
                previous.navigation = previousNavigation;
                // Each new button points down to accept until the next button's pass points it to
                // that button instead. The chain starts at the cancel button and ends at accept.
                button.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = previous, selectOnDown = freePracticeDescriptor.AcceptButton };
                previous = button;
                first = first ?? menuButton.gameObject;
            }

            MenuGrid.SetLayoutVertical();
            // With no parameter buttons, the accept button is selected.
            EventSystem.current.SetSelectedGameObject(first ?? freePracticeDescriptor.AcceptButton.gameObject);
            base.ShowComponent();
        }
    }
}
