using System.Linq;
using SMKsocratesCOMDLL;
using TellaDor.Host;
using TellaDor.HUD;
using TellaDor.HUD.DataObject;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The menus and popups of the HUD behind the checks (host/HudMenus.cs builds their prefabs): the screens that the
    // product's FSM shows, their components (paired with their descriptors by DescriptorsToHandler) and the popups that
    // the FSMs' actions show.
    public class HudMenusTests
    {
        // The popups of a free practice and of the menu show their texts and answer with the button pressed: the mirror
        // button's small popup has no title (its title and separator hide) and its mirror's text; Escape (the exercise's
        // cancel) asks in the default popup, whose cancel goes back to the exercise and whose accept cancels it: the main
        // menu shows, its free practice button selected; in the menu, the teaching plan's exercise that the student
        // confirms shows the interlude popup while the server answers, then the error popup (an exercise the server does
        // not know, no cancel button) whose accept closes them and goes back to the menu.
        [Fact]
        public void ThePopupsShowTheirTextsAndAnswerWithTheButtonPressed()
        {
            using (var program = new RunningProgram(true))
            {
                // An exercise the server does not know, which later brings the error popup.
                SocratesServer.Courses.Add(TeachingPlanTests.Course("C1", "Basic driving", TeachingPlanTests.Exercise("NoSuchExercise", "Parking", "0", "-1")));
                program.StartFreePractice();
                Device.Press(RewiredActions.Vehicle_ChangeRearview);
                var small = Object.FindObjectOfType<COM_Popup>();
                Assert.Equal("Locution_RearviewLeft", small.messageLabel.text);
                Assert.False(small.titleLabel.gameObject.activeSelf);
                Assert.False(small.separator.activeSelf);

                Device.Press(RewiredActions.Exercise_EscapePressed);
                var popup = DefaultPopup();
                Assert.Equal(("hud_pause_cancel_title", "hud_pause_cancel_description"), (popup.titleLabel.text, popup.messageLabel.text));
                Assert.Equal((true, true), (popup.acceptButton.activeSelf, popup.cancelButton.activeSelf));
                // A click without pointer data is enough for the dialog's button.
                popup.cancelButton.GetComponent<HDialogButton>().OnPointerClick(null);
                Assert.Equal("Exercise", program.SimulationFsm.ActiveStateName);
                // The popup is destroyed a frame later; a destroyed Unity object compares to
                // false.
                UnityHost.Run(1);
                Assert.False(popup);
                // Escape again, and accept this time, cancels the exercise.
                Device.Press(RewiredActions.Exercise_EscapePressed);
                Device.Press(RewiredActions.Menu_Menu_Accept);
                var fsm = program.ProductFsm;
                // 1200 frames allow for the simulation scene's unload back to the main menu.
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 1200));
                Assert.Same(Object.FindObjectOfType<HDES_MainMenu>().FreePracticeSelectable, RunningProgram.Selected<Selectable>());

                program.ConfirmTeachingPlanExercise(0);
                // The interlude popup shows while the server's answer is awaited.
                Assert.Contains("PseudoSimescarGUIService Popup [InterludePopupPrefab] ws_generic_waitingforresponse: ", program.Log);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Error", 60));
                var error = DefaultPopup();
                Assert.Equal("Exercise NoSuchExercise is not known to this server", error.messageLabel.text);
                Assert.False(error.cancelButton.activeSelf);
                error.acceptButton.GetComponent<HDialogButton>().OnPointerClick(null);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
                // The error's accept closes the interlude popup too.
                Assert.Null(Object.FindObjectOfType<COM_InterludePopup>());
                Assert.False(error);
            }
        }

        // The login screen: the product's FSM shows the CPF screen in LoginScreen, with the product's 11 digits, the first
        // selected. The student types the digits with the number keys (each key sets the selected digit and selects the
        // next), the up arrow turns the selected digit (past 9 it goes round to 0); accept on the last digit hands the CPF
        // to the login FSM, which puts it in the context and logs in: the main menu. After the logout the screen shows
        // again with its 11 digits, and the student logs in again with the same CPF.
        [Fact]
        public void TheStudentEntersTheCpfDigitsAndLogsIn()
        {
            using (var program = new RunningProgram(true))
            {
                var fsm = program.ProductFsm;
                for (var login = 0; login < 2; login++)
                {
                    // Waits for the first digit's selection, not only for the state.
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen" && RunningProgram.Selected<HUD_E_CPFDigit>() != null, 60));
                    var digits = Object.FindObjectsOfType<HUD_E_CPFDigit>();
                    Assert.Equal(11, digits.Length);
                    Assert.Same(digits[0], RunningProgram.Selected<HUD_E_CPFDigit>());
                    Assert.Equal(Application.version, Object.FindObjectOfType<HSimBundleVersionLabel>().Label.text);
                    if (login == 0)
                    {
                        // Num1 + digit - '1' takes the number keys as consecutive actions from
                        // Num1 to Num9; each press fills the selected digit and selects the next,
                        // so ten keys leave the last one selected.
                        foreach (var digit in "1234567890")
                        {
                            Device.Press(digit == '0' ? RewiredActions.Menu_Num0 : RewiredActions.Menu_Num1 + digit - '1');
                        }
                        var last = digits[10];
                        Assert.Same(last, RunningProgram.Selected<HUD_E_CPFDigit>());
                        // 9 turned up once goes round to 0, and once more to 1, which gives the
                        // CPF 12345678901.
                        Device.Press(RewiredActions.Menu_Num9);
                        Device.Press(RewiredActions.Menu_Menu_Up);
                        Assert.Equal("0", last.numberLabel.text);
                        Device.Press(RewiredActions.Menu_Menu_Up);
                        Device.Press(RewiredActions.Menu_Menu_Accept);
                        Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
                    }
                    else
                    {
                        program.LogIn();
                    }
                    Assert.Equal("12345678901", program.Resolve<IContextService>().CurrentStudent.CPF);
                    Assert.Contains("<STUDENT_CPF>12345678901</STUDENT_CPF>", SocratesServer.Requests.Last(r => r.Contains("<LOGIN_REQUEST>")));
                    if (login == 0)
                    {
                        // Only the first login logs out, so the CPF screen shows twice in all.
                        program.MainMenuButton(2);
                    }
                }
                Assert.Equal(2, program.Log.Count(l => l == "PseudoSimescarGUIService Screen [CPFLogin]"));
            }
        }

        // The CIP screen (what the login state of a product that logs in by CIP shows, with the student's screen data):
        // accepted empty, it shows the wrong format's notice and clears the field; typing hides the notice; the code
        // accepted goes to the context and the login FSM logs the student in with it. After the logout the screen shows
        // again, its field empty.
        [Fact]
        public void TheStudentEntersTheCipCodeAndLogsIn()
        {
            using (var program = new RunningProgram(true))
            {
                var fsm = program.ProductFsm;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                var gui = program.Resolve<IGUIService>();
                // The CIP screen shown by hand with the student's screen data.
                gui.ChangeScreen("CIPLogin", new InfoScreenData("StudentCIP", null) { IsStudent = true });
                var cip = Object.FindObjectOfType<HDES_CIPLogin>();
                var accept = (Button)cip.AcceptButton;
                Assert.True(cip.gameObject.activeInHierarchy);

                // Accepted empty, it shows the wrong format's notice and stays in LoginScreen.
                accept.onClick.Invoke();
                Assert.True(cip.IncorrectCIPFormat.gameObject.activeSelf);
                Assert.Equal("LoginScreen", fsm.ActiveStateName);
                // Setting the field's text hides the notice.
                cip.CIPInputField.text = "MX-4471";
                Assert.False(cip.IncorrectCIPFormat.gameObject.activeSelf);
                Assert.True(cip.InfoHelpGroup.activeSelf);
                accept.onClick.Invoke();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
                Assert.Equal("MX-4471", program.Resolve<IContextService>().CurrentStudent.CIP);
                Assert.Contains("<STUDENT_CIP>MX-4471</STUDENT_CIP>", SocratesServer.Requests.Last(r => r.Contains("<LOGIN_REQUEST>")));

                program.MainMenuButton(2);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                gui.ChangeScreen("CIPLogin", new InfoScreenData("StudentCIP", null) { IsStudent = true });
                Assert.True(cip.gameObject.activeInHierarchy);
                // The same panel shows again with its field empty.
                Assert.Equal(string.Empty, cip.CIPInputField.text);
            }
        }

        // The configuration menu (what the login menu's configuration button shows) makes a button of each of the
        // product's configuration parameters; with the menu actions, left and right cycle their values (round at either
        // end), down goes to the next button and to the accept button, whose accept writes them to the configuration (a
        // language without texts: the keys are shown, as the localization says) and brings back the login screen. Shown
        // again, it has the same three buttons; the exit button's accept sends Exit to the product's FSM (the final
        // batch) and quits.
        [Fact]
        public void TheConfigurationMenuCyclesTheParametersWritesThemAndItsExitQuits()
        {
            using (var program = new RunningProgram(true))
            {
                var fsm = program.ProductFsm;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                Object.FindObjectOfType<HDES_LoginMenu>().configurationButton.GetComponent<HFsmEventButton>().OnPointerClick(null);
                var buttons = Object.FindObjectsOfType<HWID_ConfigurationParameterHSelectionButton>();
                Assert.Equal(new[] { "hud_configuration_language", "hud_configuration_dashboard_scale", "hud_configuration_exit" }, buttons.Select(b => b.ButtonTitle.text));
                Assert.Equal("< hud_language_es-MX >", buttons[0].SelectionValueLabel.text);
                Assert.Same(buttons[0], RunningProgram.Selected<HWID_ConfigurationParameterHSelectionButton>());
                // The first and last buttons carry their own sprites.
                Assert.Equal(new[] { "FIRST", "LAST" }, new[] { buttons[0], buttons[2] }.Select(b => b.GetComponent<Button>().image.sprite.name));

                Device.Press(RewiredActions.Menu_Menu_Right);
                Assert.Equal("< hud_language_en-US >", buttons[0].SelectionValueLabel.text);
                // Right then left leaves en-US.
                Device.Press(RewiredActions.Menu_Menu_Right);
                Device.Press(RewiredActions.Menu_Menu_Left);
                Device.Press(RewiredActions.Menu_Menu_Down);
                Device.Press(RewiredActions.Menu_Menu_Left);
                Assert.Equal("< 150% >", buttons[1].SelectionValueLabel.text);
                var configuration = program.Resolve<TellaDor.Configuration.IConfiguration>();
                // Nothing is written before the accept.
                Assert.Equal("es-MX", configuration.GetStrValue("Configuration_Language"));
                // Two downs go past the exit button to the accept button.
                Device.Press(RewiredActions.Menu_Menu_Down);
                Device.Press(RewiredActions.Menu_Menu_Down);
                Assert.Same(Object.FindObjectOfType<HDES_Configuration>().AcceptButton, RunningProgram.Selected<Button>());
                Device.Press(RewiredActions.Menu_Menu_Accept);
                // Written on accept: 150% is written as 1.5.
                Assert.Equal(("en-US", "1.5"), (configuration.GetStrValue("Configuration_Language"), configuration.GetStrValue("Configuration_DashboardScaleX")));
                // en-US has no texts, so the keys are shown.
                Assert.Contains(program.Log, l => l.Contains("Texts of language en-US not found"));
                Assert.Equal("LoginScreen", fsm.ActiveStateName);

                Object.FindObjectOfType<HDES_LoginMenu>().configurationButton.GetComponent<HFsmEventButton>().OnPointerClick(null);
                UnityHost.Run(1);
                buttons = Object.FindObjectsOfType<HWID_ConfigurationParameterHSelectionButton>();
                Assert.Equal(new[] { "hud_configuration_language", "hud_configuration_dashboard_scale", "hud_configuration_exit" }, buttons.Select(b => b.ButtonTitle.text));
                Assert.Same(buttons[0], RunningProgram.Selected<HWID_ConfigurationParameterHSelectionButton>());
                // Two downs from the language's button select the exit button.
                Device.Press(RewiredActions.Menu_Menu_Down);
                Device.Press(RewiredActions.Menu_Menu_Down);
                Device.Press(RewiredActions.Menu_Menu_Accept);
                Assert.Contains(program.Log, l => l.EndsWith("STSimulatorFSM: event Exit in state ConfigurationMenu"));
                Assert.True(UnityHost.QuitRequested);
            }
        }

        // The Training Manager editor's locutions panel (its scene behind the checks, the editor opened as the wizard's
        // button opens it) lists the exercise's locutions, a row each; a locution written again under its alias changes
        // its row rather than adding one; a row's delete button deletes its locution and the list follows; the dialog
        // opens over it.
        [Fact]
        public void TheEditorsLocutionsPanelListsAndDeletesTheLocutions()
        {
            RoutesTests.WithEditorScene("Testland", (editor, scene, log) =>
            {
                // 600 frames allow for the editor's scene to load its panel.
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<LocutionsController>() != null, 600));
                var locutions = Object.FindObjectOfType<LocutionsController>();
                // The wizard's general page has written the exercise's title and description (empty).
                Assert.Equal(new[] { ("main_title", ""), ("main_desc", "") }, Rows(locutions));

                // Greeting is written twice; the second write changes its row rather than adding
                // one.
                editor.AddOrModifyExerciseLocution("Greeting", "Buenos dias", false);
                editor.AddOrModifyExerciseLocution("Park", "Estacione", false);
                editor.AddOrModifyExerciseLocution("Greeting", "Buenas tardes", false);
                // Refreshed by hand, then a frame runs before the rows are read.
                locutions.RefreshLocutions();
                UnityHost.Run(1);
                // The rewritten Greeting now follows Park.
                Assert.Equal(new[] { ("main_title", ""), ("main_desc", ""), ("Park", "Estacione"), ("Greeting", "Buenas tardes") }, Rows(locutions));

                // The third row (Park) and its third child, the delete button.
                locutions.LocutionsContainer.GetChild(2).GetChild(2).GetComponent<Button>().onClick.Invoke();
                UnityHost.Run(1);
                Assert.Equal(new[] { ("main_title", ""), ("main_desc", ""), ("Greeting", "Buenas tardes") }, Rows(locutions));
                // The editor's own list of locutions follows the deletion too.
                Assert.Equal(new[] { "main_title", "main_desc", "Greeting" }, editor.GetLocutions().Select(l => l.Alias));

                locutions.OpenLocutionsDialog();
                Assert.True(locutions.LocutionsDialogInstance.activeSelf);
                locutions.CloseLocutionsDialog();
                Assert.False(locutions.LocutionsDialogInstance.activeSelf);
            });
        }

        private static (string, string)[] Rows(LocutionsController locutions)
        {
            // Each row's first two children hold the alias and the text.
            return Enumerable.Range(0, locutions.LocutionsContainer.childCount).Select(i => locutions.LocutionsContainer.GetChild(i))
                .Select(row => (row.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text, row.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text)).ToArray();
        }

        // The GUI service's default popup on show (the other popups derive from it).
        internal static SimplePopup DefaultPopup()
        {
            // The exact type only, so popups derived from it are left out; Single throws if none
            // or several are shown.
            return Object.FindObjectsOfType<SimplePopup>().Single(p => p.GetType() == typeof(SimplePopup));
        }
    }
}
