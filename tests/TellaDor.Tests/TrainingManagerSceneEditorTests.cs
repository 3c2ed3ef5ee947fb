using System.IO;
using System.Linq;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The Training Manager's scene editor (the editor scene that the configuration menu opens).
    public class TrainingManagerSceneEditorTests
    {
        // In the editor scene, the add-item panel's menus place assets and LogSim assets where the panel opened,
        // and a click on the scene places the selected pallet; each item's controller renames it, disables it, keeps
        // where it was moved and turned, changes the pallet's type; deleting is undone and redone with the editor's
        // buttons. A name given twice fails the exercise's validation. An indication stands up and turns transparent; a
        // click on an item shows its options. The editor's escape brings the menu back, whose save button saves them.
        [Fact]
        public void TheSceneEditorPlacesAndEditsAssetsLogSimAssetsAndPallets()
        {
            RoutesTests.WithEditorScene("Testland", (editor, scene, log) =>
            {
                var sceneService = (TrainingManagerEditorSceneService)scene.Resolve<ITrainingManagerEditorSceneService>();

                // The add-item panel, opened where the user clicked, and its menus' buttons.
                var addItem = scene.Resolve<AddItemController>();
                // The add-item panel's position is where the next placed item goes. Two frames run
                // before the first click.
                addItem.transform.position = new Vector3(5, 0, 10);
                UnityHost.Run(2);
                Click("Cone");
                Click("Barrier");
                // Moving the panel between clicks changes only where later items are placed; the
                // cone and barrier stay at (5, 0, 10).
                addItem.transform.position = new Vector3(-5, 0, 20);
                Click("Cone_PF");
                var exercise = editor.Exercise.TrainingManagerExercise;
                // Names are numbered per prefab from 0, and each asset's guid is "guid-" followed
                // by its prefab name.
                Assert.Equal(new[] { ("Cone_0", "guid-Cone", new Vector3(5, 0, 10)), ("Barrier_0", "guid-Barrier", new Vector3(5, 0, 10)) }, exercise.Assets.Select(a => (a.Name, a.Guid, a.Position)));
                Assert.Equal(("Cone_PF_0", new Vector3(-5, 0, 20)), (Assert.Single(exercise.LogSimAssets).Name, exercise.LogSimAssets[0].Position));

                // A click on the scene with the pallet selected places it there.
                sceneService.SelectItem(TrainingManagerEditor.Pallet(), TMItemType.Pallet);
                // Creating the selected item clears the selection.
                sceneService.CreateSelectedItem(new Vector3(0, 0, 30));
                Assert.False(sceneService.IsItemSelected());
                var pallet = Object.FindObjectsOfType<TMPalletController>().Single();
                Assert.Equal(("Pallet_0", new Vector3(0, 0, 30)), (Assert.Single(exercise.Pallets).Name, exercise.Pallets[0].Position));

                // The items' options: a name, disabled, moved and turned; the pallet's type.
                var cone = Controller<AssetController>("Cone");
                Rename(cone, "Salida");
                // The toggle is set first and SetEnabled called after it, as the UI event would,
                // so that the item reads the new state.
                cone.GetComponentInChildren<Toggle>(true).isOn = false;
                cone.SetEnabled();
                // The root is moved and turned first; MoveItem and RotateItem then copy the
                // position and angle into the exercise.
                cone.transform.root.SetPositionAndRotation(new Vector3(6, 0, 12), Quaternion.Euler(0, 45, 0));
                cone.MoveItem();
                cone.RotateItem();
                var logSimCone = Controller<LogSimAssetController>("Cone_PF");
                logSimCone.transform.root.position = new Vector3(-4, 0, 22);
                logSimCone.MoveItem();
                pallet.transform.position = new Vector3(1, 0, 31);
                pallet.MoveItem();
                // Dropdown value 3 becomes pallet type 3. SetType puts that type's model as the
                // pallet's last child.
                pallet.GetComponentInChildren<TMP_Dropdown>().value = 3;
                pallet.SetType();
                Assert.Equal("PalletNORMAL_MERGEDBOXES(Clone)", pallet.transform.Cast<Transform>().Last().name);
                var salida = exercise.Assets[0];
                Assert.Equal(("Salida", false, new Vector3(6, 0, 12)), (salida.Name, salida.Enabled, salida.Position));
                // The angle comes back from a rotation, so it is compared to 3 decimal places
                // rather than exactly.
                Assert.Equal(45f, salida.Angle.y, 3);
                Assert.Equal((new Vector3(-4, 0, 22), new Vector3(1, 0, 31), 3), (exercise.LogSimAssets[0].Position, exercise.Pallets[0].Position, exercise.Pallets[0].Type));

                // Deleting, undone and redone.
                var barrier = Controller<AssetController>("Barrier");
                barrier.DeleteItem();
                Assert.Equal(new[] { "Salida" }, exercise.Assets.Select(a => a.Name));
                // Undo puts the barrier back at the end of the list, after Salida.
                Click(GameObject.Find("UndoButton").GetComponent<Button>());
                Assert.Equal(new[] { "Salida", "Barrier_0" }, exercise.Assets.Select(a => a.Name));
                Click(GameObject.Find("RedoButton").GetComponent<Button>());
                Assert.Equal(new[] { "Salida" }, exercise.Assets.Select(a => a.Name));
                // A deleted item's root is deactivated rather than destroyed, which lets undo
                // restore it.
                Assert.False(barrier.transform.root.gameObject.activeSelf);

                // 0 is the result for an exercise with no errors; the duplicated name below gives
                // 10.
                Assert.Equal(0, editor.ValidateExercise());

                // A second cone named as the first.
                addItem.transform.position = new Vector3(8, 0, 10);
                Click("Cone");
                // The new cone is the active "Cone_" root other than the first cone's, so the
                // deactivated barrier and the renamed cone are both excluded.
                Rename(Object.FindObjectsOfType<AssetController>().Single(c => c.transform.root.name != cone.transform.root.name && c.transform.root.name.StartsWith("Cone_") && c.transform.root.gameObject.activeSelf), "Salida");
                Assert.Equal(10, editor.ValidateExercise());

                // An indication from its menu: it lies (turned 90°) where the panel opened; its vertical toggle stands
                // it up 3 m above the floor; disabled, it turns transparent; a right click on it shows nothing, a
                // click its options.
                addItem.transform.position = new Vector3(0, 0, 40);
                Click("Halo");
                var halo = Controller<IndicationController>("Halo");
                var model = halo.transform.root;
                var indication = exercise.Assets.Single(a => a.Name.StartsWith("Halo_"));
                // An indication is placed lying down: Vertical is false, it is turned 90° about x,
                // and it sits at the panel's position.
                Assert.Equal((false, 90f, new Vector3(0, 0, 40)), (indication.Vertical, indication.Angle.x, indication.Position));
                var vertical = halo.GetComponentsInChildren<Toggle>(true).Single(t => t.name == "VerticalToggle");
                vertical.isOn = true;
                halo.OnVerticalTogglePressed();
                // Standing it up sets x to 0° and raises y by 3, from (0, 0, 40) to (0, 3, 40).
                Assert.Equal((true, 0f, new Vector3(0, 3, 40)), (indication.Vertical, indication.Angle.x, indication.Position));
                halo.GetComponentsInChildren<Toggle>(true).Single(t => t.name == "EnableToggle").isOn = false;
                halo.SetEnabled();
                // When disabled, the indication's alpha is 0.25 and its render queue is 3000,
                // Unity's transparent queue.
                Assert.Equal((0.25f, 3000), (model.GetComponent<MeshRenderer>().material.color.a, model.GetComponent<MeshRenderer>().material.renderQueue));
                var options = halo.GetComponentsInChildren<RectTransform>(true).Single(t => t.name == "OptionsPanel").gameObject;
                // A right click must leave the options panel hidden; only a left click shows it.
                model.GetComponent<ShowOptionsPanelOnClick>().OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Right });
                Assert.False(options.activeSelf);
                model.GetComponent<ShowOptionsPanelOnClick>().OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
                Assert.True(options.activeSelf);
                Assert.Same(halo, sceneService.ItemOptionsPanel);

                // The editor's escape brings the configuration menu back, whose save button saves what the editor placed.
                Device.Press(RewiredActions.Training_Manager_Editor_Escape);
                // Escape unloads the editor scene, and the test waits until it is gone before
                // using the configuration menu.
                Assert.True(UnityHost.RunUntil(() => !SceneManager.GetSceneByName("SimulationScene").isLoaded, 10));
                var menu = GameObject.Find(TrainingManagerEditor.ConfigMenuName);
                Click(menu.GetComponent<WizardPagesController>().SaveButton);
                UnityHost.Run(1);
                editor.LoadExerciseTemplate(editor.ExercisePath);
                exercise = editor.Exercise.TrainingManagerExercise;
                // The save keeps both cones named "Salida" even though validation reported the
                // duplicate. The deleted barrier is left out.
                Assert.Equal(new[] { "Salida", "Salida", "Halo_0" }, exercise.Assets.Select(a => a.Name));
                Assert.Equal(("Cone_PF_0", 3), (Assert.Single(exercise.LogSimAssets).Name, Assert.Single(exercise.Pallets).Type));
                Assert.DoesNotContain(log, entry => entry.Contains("Coroutine couldn't be started"));
            });
        }

        // A user's click on the button of a menu of the add-item panel.
        private static void Click(string item)
        {
            Click(Object.FindObjectsOfType<ItemButtonController>().Single(b => b.name == item).GetComponent<Button>());
        }

        private static void Click(Button button)
        {
            button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
        }

        // The controller of the last item placed from the prefab.
        private static T Controller<T>(string prefab) where T : ItemController
        {
            return Object.FindObjectsOfType<T>().Where(c => c.transform.root.name.StartsWith(prefab + "_")).First();
        }

        // The user types the item's name in its field and leaves it.
        private static void Rename(ItemController item, string name)
        {
            // OnDeselect commits the typed name, as leaving the field would.
            var field = item.GetComponentsInChildren<TMP_InputField>(true).Single(f => f.name == "InternVariable");
            field.text = name;
            field.OnDeselect(null);
        }
    }
}
