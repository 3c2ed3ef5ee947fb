// The menu pages of the exercise's choice (Unity prefabs, not in the sources), built in code as host/HudMenus.cs builds
// the login and configuration screens: each given by its screen the component that DescriptorsToHandler.xml pairs with
// its descriptor (the Common section, data/configuration/hud).
// The exercise's confirmation (trigger "ExerciseConfirm", what the product FSM's Confirmation state shows with the
// confirmation's screen data gConfirmData: PlayMaker's Call Method ChangeScreen with the FSM's variable):
// HDES_ExerciseConfirm, the grids where HCOM_ExerciseConfirm puts a row of each parameter ("XMLParamsInfoButton",
// HDES_InfoParam: its title and value) and its accept button (HButtonAcceptExerciseAction: its click sends
// AcceptExercise to the product's FSM).
using System.Collections.Generic;
using System.Reflection;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.Host
{
    public static class HudMenuPages
    {
        public const string ExerciseConfirmScreen = "ExerciseConfirm";
        public const string InfoParamPrefab = "XMLParamsInfoButton";

        // The product FSM's event that starts the exercise.
        public const string AcceptExerciseEvent = "AcceptExercise";

        // The menu pages; after HudMenus.
        public static void Define()
        {
            var guiManager = Resources.Load<GameObject>("ObrirexCarGUIManager");
            var screens = (List<ScreenReference>)typeof(AbstractStateMachineGUIService)
                .GetField("screenReferences", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(guiManager.GetComponent<PseudoSimescarGUIService>());
            screens.Add(new ScreenReference { id = ExerciseConfirmScreen, prefabPath = new[] { "HUD_" + ExerciseConfirmScreen } });
            UnityHost.AddResource("HUD_" + ExerciseConfirmScreen, ExerciseConfirm());
            UnityHost.AddResource(InfoParamPrefab, InfoParam());
        }

        // The Confirmation state's screen: the exercise's confirmation with the screen data that the state made.
        internal static FsmStateAction ShowConfirmation(FsmObject confirmData)
        {
            var action = (HutongGames.PlayMaker.Actions.CallMethod)Hud.ChangeScreen(ExerciseConfirmScreen);
            action.parameters = new[] { new FsmVar { stringValue = ExerciseConfirmScreen }, new FsmVar { useVariable = true, NamedVar = confirmData } };
            return action;
        }

        // The confirmation screen: the scenery's and the vehicle's parameters and the accept button.
        private static GameObject ExerciseConfirm()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + ExerciseConfirmScreen);
            screen.AddComponent<RectTransform>();
            var confirm = Hud.Panel(screen, "ExerciseConfirm").AddComponent<HDES_ExerciseConfirm>();
            confirm.gridScenaryParameters = Hud.Ui<VerticalLayoutGroup>(confirm.gameObject, "ScenaryParameters");
            confirm.gridVehicleParameters = Hud.Ui<VerticalLayoutGroup>(confirm.gameObject, "VehicleParameters");
            var accept = Hud.Panel(confirm.gameObject, "Accept");
            accept.AddComponent<Button>();
            var action = accept.AddComponent<HButtonAcceptExerciseAction>();
            action.ButtonTitle = Hud.Ui<Text>(accept, "Title");
            action.fsmEventName = AcceptExerciseEvent;
            TellaDorHost.SetSerializedField(action, "buttonDescriptionData", new ButtonDescriptionInfo { Title = "menu_accept" });
            confirm.acceptButton = accept;
            return screen;
        }

        // A row of the confirmation: the parameter's title and value.
        private static GameObject InfoParam()
        {
            var row = Hud.Panel(null, InfoParamPrefab);
            var info = row.AddComponent<HDES_InfoParam>();
            info.m_Title = Hud.Ui<Text>(row, "Title");
            TellaDorHost.SetSerializedField(info, "m_value", Hud.Ui<Text>(row, "Value"));
            info.m_Icon = Hud.Ui<Image>(row, "Icon");
            return row;
        }
    }
}
