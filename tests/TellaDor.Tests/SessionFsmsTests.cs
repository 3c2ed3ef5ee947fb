using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using HutongGames.PlayMaker;
using SMKsocratesCOMDLL;
using TellaDor.HUD;
using TellaDor.Host;
using TellaDor.Services;
using UnityEngine;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The PlayMaker actions of the session, the start-up checks, the scene orchestrator, the context, the GUI, the
    // network discovery and the lifecycle, in the FSM states that the host builds for them (host/SessionFsms.cs).
    public class SessionFsmsTests
    {
        /// <summary>
        /// Eleven digits, the length of a CPF.
        /// </summary>
        private const string Cpf = "12345678901";

        // The single-instance check: with two processes of the product's name running (the product is built under a
        // name of the test's, its "other instances" are copies of sleep under that name), the FSM stops at the check's
        // popup (8.24) before the licence checks; with one (the simulator itself), the instance and Windows-user checks
        // pass and the licence check refuses, as it always does.
        [Fact]
        public void TheInstanceCheckStopsASecondInstanceAndTheLicenceCheckStillRefuses()
        {
            var product = "TellaDor" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var executable = Path.Combine(Directory.CreateTempSubdirectory().FullName, product);
            // Process names come from the executable's file name, so a copy of sleep under the
            // product's name counts as an instance of the product. Without the execute bit,
            // Process.Start fails.
            File.Copy("/bin/sleep", executable);
            File.SetUnixFileMode(executable, UnixFileMode.UserRead | UnixFileMode.UserExecute);
            // Each copy sleeps 60 s, long enough for both runs below; the finally kills whatever
            // is still alive.
            var instances = new[] { Process.Start(executable, "60"), Process.Start(executable, "60") };
            try
            {
                // The product name is set before the program starts, so the instance check looks
                // for the copies' name.
                using (var program = new RunningProgram(false, null, () => Application.productName = product))
                {
                    var fsm = program.ProductFsm;
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "CheckFailed", 60));
                    var popup = (PopUpData)fsm.FsmVariables.GetFsmObject("gLoginError").Value;
                    Assert.Equal(("hud_not_available_title: 8.24", "Texercise_aux_17_4"), (popup.title, popup.message));
                    Assert.Contains(program.Log, l => l.EndsWith(product + " is already running in the computer"));
                    Assert.DoesNotContain(program.Log, l => l.Contains("Starts systemCheck"));
                }

                instances[1].Kill();
                // WaitForExit makes sure the killed copy is gone from the process list before the
                // second run checks it, leaving exactly one copy.
                instances[1].WaitForExit();
                using (var program = new RunningProgram(false, null, () => Application.productName = product))
                {
                    var fsm = program.ProductFsm;
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "CheckFailed", 60));
                    Assert.Contains("no licence", ((PopUpData)fsm.FsmVariables.GetFsmObject("gLoginError").Value).message);
                    Assert.Contains("TellaDor.PlayMaker.Actions.SystemCheckAction SystemCheck: Wrong installation", program.Log);
                }
            }
            finally
            {
                // The copy killed above is skipped; only the ones still running are killed here.
                foreach (var instance in instances.Where(i => !i.HasExited))
                {
                    instance.Kill();
                }
            }
        }

        // Escape (the exercise's cancel) asks first: the popup's cancel button leaves the exercise running; its accept button
        // ends the exercise and its session at the training server without results, and the FSM is back in the menu.
        [Fact]
        public void TheExercisesCancelIsConfirmedByThePopupAndEndsTheSession()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var fsm = program.SimulationFsm;

                Device.Press(RewiredActions.Exercise_EscapePressed);
                Assert.Equal("ConfirmCancel", fsm.ActiveStateName);
                Press(DIALOG_SIGNAL.CANCEL);
                // Unity destroys objects at the end of a frame, so the popup's buttons are still
                // found until one frame has run.
                UnityHost.Run(1);
                Assert.Equal("Exercise", fsm.ActiveStateName);
                Assert.Empty(Object.FindObjectsOfType<HDialogButton>());

                Device.Press(RewiredActions.Exercise_EscapePressed);
                Press(DIALOG_SIGNAL.ACCEPT);
                Assert.True(UnityHost.RunUntil(() => program.ProductFsm.ActiveStateName == "MainMenu", 1200));
                // Exactly one session end request must have reached the server.
                var end = XElement.Parse(SocratesServer.Requests.Single(r => r.StartsWith("<SESSION_END_REQUEST>")));
                Assert.Equal("1", end.Element("SESSION_ID").Value);
                Assert.Null(end.Element("EXERCISE_RESULT"));
                Assert.Contains(program.Log, l => l.StartsWith("OrchestratorFromListDispose Scene Orchestrator"));
            }
        }

        // A simulator whose ./TrainingManager holds a .tm file starts with the Training Manager's test exercise (the
        // TM start, behind the same checks), here offline (mock mode, as the exercise's session needs a student): the
        // editor's login asks no interop service, the exercise and its parameters are the configuration's
        // TM_TestExercise, whose confirmation screen data the event hub publishes, and the exercise runs with them
        // (the scene's night and rain).
        [Fact]
        public void TheTrainingManagersStartRunsItsTestExerciseWithoutALogin()
        {
            var data = MockModeData();
            var folder = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(folder, "TrainingManager"));
            File.WriteAllText(Path.Combine(folder, "TrainingManager", "Parking.tm"), TmExercise("Parking"));
            var workingFolder = Directory.GetCurrentDirectory();
            // The TrainingManager folder is looked up relative to the working folder. The finally
            // restores it so later tests don't resolve their paths against the deleted temporary
            // folder.
            Directory.SetCurrentDirectory(folder);
            try
            {
                using (var program = new RunningProgram(true, data))
                {
                    var published = new List<ScriptableObject>();
                    program.Resolve<TellaDor.ZMS.IEventHUB>().Subscribe<ScriptableObject>(published.Add);
                    var results = new List<Services.Interop.IInterOpResult>();
                    program.Resolve<IInteropService>().OnInteropResult += results.Add;
                    var fsm = program.ProductFsm;
                    var context = program.Resolve<IContextService>();
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));

                    // The login response still carries the free practice; only the context holds
                    // the .tm file's exercise.
                    Assert.Equal("FreePractice", ((FreePracticeScreenData)fsm.FsmVariables.GetFsmObject("gLoginResponse").Value).ExerciseConfiguration.ExerciseTemplate.Id);
                    Assert.Equal("TM_TestExercise", context.CurrentExerciseConfiguration.ExerciseTemplate.Id);
                    Assert.Equal(("NIGHT", "RAINY"), (context.OriginalExerciseParameteres["DAYTIME"], context.OriginalExerciseParameteres["WEATHER_TYPE"]));
                    var confirmation = Assert.IsType<HUDExerciseConfirmScreenData>(Assert.Single(published));
                    Assert.Same(context.CurrentExerciseConfiguration, confirmation.ExerciseConfiguration);
                    Assert.Equal("NIGHT", confirmation.Params["DAYTIME"]);
                    // Nothing has reached the interop service before the confirmation. The only
                    // result comes when the exercise begins.
                    Assert.Empty(results);

                    UnityHost.Run(1);
                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    // The && checks the scene's object first, so SimulationFsm is not read before
                    // the simulation scene exists.
                    Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));
                    Assert.Equal(("NIGHT", "RAINY"), (context.ModifiedExerciseParameteres["DAYTIME"], context.ModifiedExerciseParameteres["WEATHER_TYPE"]));
                    Assert.Equal(new[] { "BeginExerciseInteropResult" }, results.Select(r => r.GetType().Name));
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(workingFolder);
            }
        }

        // The exercise to run from a .tm file: a teaching plan of the training server whose file is missing shows the
        // error (the waiting popup first); the file that the configuration menu put in the context's TMFilePath is
        // loaded without the server: one value a parameter, its values go to the context and the confirmation, and the
        // exercise runs with them; several values for a parameter, the configuration screen gets the exercise.
        [Fact]
        public void AnExerciseIsLoadedFromATmFileOfTheServerOrOfTheConfigurationMenu()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var single = Path.Combine(folder, "Dusk.tm");
            File.WriteAllText(single, TmExercise("Dusk", ("DAYTIME", new[] { "DUSK" }), ("WEATHER_TYPE", new[] { "CLOUDY" })));
            var multiple = Path.Combine(folder, "Choose.tm");
            File.WriteAllText(multiple, TmExercise("Choose", ("DAYTIME", new[] { "DAY", "NIGHT" })));
            using (var program = new RunningProgram(true))
            {
                // T1's TM_FILEPATH names a file that is never written, which is what sends the FSM
                // to Error.
                SocratesServer.Exercises["T1"] = new Dictionary<string, string> { { "TM_FILEPATH", Path.Combine(folder, "Missing.tm") }, { "SCENARIO", "2" } };
                SocratesServer.Courses.Add(TeachingPlanTests.Course("C1", "Yard", TeachingPlanTests.Exercise("T1", "Missing", "1", "-1")));
                var fsm = LogIn(program);
                var context = program.Resolve<IContextService>();

                program.ConfirmTeachingPlanExercise(0);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Error", 60));
                Assert.Contains("PseudoSimescarGUIService Popup [InterludePopupPrefab] ws_generic_waitingforresponse: ", program.Log);
                Assert.Contains("Missing.tm", HudMenusTests.DefaultPopup().messageLabel.text);
                Press(DIALOG_SIGNAL.ACCEPT);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));

                // The count taken here proves the .tm path below sends the training server
                // nothing.
                var requests = SocratesServer.Requests.Count;
                context.SetVariableValue("TMFilePath", single);
                fsm.SendEvent("SelectTMExercise");
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
                Assert.Equal(("DUSK", "CLOUDY"), (context.OriginalExerciseParameteres["DAYTIME"], context.OriginalExerciseParameteres["WEATHER_TYPE"]));
                Assert.True(context.GetVariableValue<bool>("ExerciseType"));
                Assert.Equal(requests, SocratesServer.Requests.Count);
                UnityHost.Run(1);
                Device.Press(RewiredActions.Menu_Menu_Accept);
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));
                Assert.Equal(("DUSK", "CLOUDY"), (context.ModifiedExerciseParameteres["DAYTIME"], context.ModifiedExerciseParameteres["WEATHER_TYPE"]));
                // The exercise must end and the FSM be back in the menu before the next
                // SelectTMExercise.
                program.EndExercise();

                context.SetVariableValue("TMFilePath", multiple);
                fsm.SendEvent("SelectTMExercise");
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Configuration", 60));
                var template = ((FreePracticeScreenData)fsm.FsmVariables.GetFsmObject(ProductFsms.MultivalueExercise).Value).ExerciseConfiguration.ExerciseTemplate;
                Assert.Equal("Choose", template.Id);
                Assert.Equal(new[] { "DAY", "NIGHT" }, template.Parameters.Single(p => p.key == "DAYTIME").values);
            }
        }

        // The scene orchestrator driven from the FSMs: while the simulation scene's FSM loads the exercise, the loading
        // screen's FSM holds the scene orchestrator in its screen data and waits until the orchestrator has loaded the
        // exercise; the exercise's FSM that the orchestrator instantiates runs it (the simulator, not an instructor
        // post); at the end the finalize waits for an instructor post's answer (5 s, none here) before the
        // orchestrator finalizes the scene and the product's FSM is back in the menu.
        [Fact]
        public void TheLoadingScreenWaitsForTheOrchestratorAndTheFinalizeForTheInstructor()
        {
            using (var program = new RunningProgram(true))
            {
                var fsm = program.ProductFsm;
                program.AcceptFreePractice();

                Assert.True(UnityHost.RunUntil(() => GameObject.Find(ProductFsms.LoadingFsmName) != null, 60));
                var loading = GameObject.Find(ProductFsms.LoadingFsmName).GetComponent<PlayMakerFSM>();
                var orchestrator = program.Scene.Resolve<IOrchestrator>();
                // This stays empty unless OnLoadComplete fires, so a missing event fails the Equal
                // below instead of passing silently.
                var atLoadComplete = string.Empty;
                orchestrator.OnLoadComplete += () => atLoadComplete = loading.ActiveStateName + " " + program.SimulationFsm.ActiveStateName;
                Assert.True(UnityHost.RunUntil(() => program.SimulationFsm.ActiveStateName == "Exercise", 600));
                Assert.Equal("Loading LoadExercise", atLoadComplete);
                Assert.Equal("Loaded", loading.ActiveStateName);
                Assert.Same(orchestrator, ((SceneOrchestratorScreenData)loading.FsmVariables.GetFsmObject("gLoadScreenData").Value).SceneOrchestrator);
                Assert.Equal("Exercise", GameObject.Find("STFreePracticeFSM(Clone)").GetComponent<PlayMakerFSM>().ActiveStateName);

                program.SimulationFsm.SendEvent("EndExercise");
                Assert.True(UnityHost.RunUntil(() => program.SimulationFsm.ActiveStateName == "FinalizeExercise", 60));
                // The 5-6 s window is the instructor's 5 s wait with no answer, plus up to a
                // second for the rest of the finalize.
                var finalizing = Time.time;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Results", 1200));
                Assert.InRange(Time.time - finalizing, 5f, 6f);
            }
        }

        // The instructor post's discovery of the simulators: in its sessions list it listens on its UDP port (here a free
        // one) and lists the simulators that announce themselves (the test plays one on another loopback address), not
        // itself; an announcement that lacks its fields is not listed. The session list shows a button of the listed
        // simulator with its student, selected; the user's click stops the discovery and starts the network as a client
        // of the simulator at its address and port; the simulators that no longer announce themselves leave the list.
        [Fact]
        public void TheInstructorPostListsTheSimulatorsThatAnnounceThemselvesAndStopsOnThePick()
        {
            var data = Path.Combine(Directory.CreateTempSubdirectory().FullName, "data");
            Directory.Move(TempDataFolder.CopyOfData("STPI"), data);
            UnityHost.DataPath = data;
            Directory.CreateDirectory(Services.RemoteFile.RemoteFileConstants.COPY_PATH);
            // Both ports are free ones, so parallel runs don't collide. The UDP port is set on the
            // prefab before start so the discovery listens on it.
            var udpPort = NetworkTests.FreeUdpPort();
            var port = NetworkTests.FreePort();
            using (var program = new RunningProgram(true, data, () => Resources.Load<GameObject>("NetworkManager").GetComponent<SimNetworkManager>().udpPort = udpPort))
            {
                var network = program.Resolve<INetworkService>();
                var deleted = new List<string>();
                network.OnSimulationSessionDeleted += deleted.Add;
                try
                {
                    var fsm = GameObject.Find("STPISimulatorFSM(Clone)").GetComponent<PlayMakerFSM>();
                    Assert.True(UnityHost.RunUntil(() => program.Log.Any(l => l.StartsWith("SimNetworkManager Discovery started")), 60));
                    using (var simulator = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Parse("127.0.0.2"), 0)))
                    using (var broken = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Parse("127.0.0.3"), 0)))
                    {
                        var target = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, udpPort);
                        // The fields are the tag, the port the post later connects to, the
                        // student, a field passed as it stands, and the serial number, separated
                        // by ';'.
                        var announcement = System.Text.Encoding.ASCII.GetBytes("SIMNET_SESSION;" + port + ";Ana;0;SN-2");
                        simulator.Send(announcement, announcement.Length, target);
                        // Only three fields, so this announcement must never be listed.
                        var incomplete = System.Text.Encoding.ASCII.GetBytes("SIMNET_SESSION;7777;Bob");
                        broken.Send(incomplete, incomplete.Length, target);
                        Assert.True(NetworkTests.RunUntil(() => network.Sessions.Count == 1));
                        // The frames give the incomplete announcement time to be handled, so the
                        // single key checked below shows it was dropped rather than still pending.
                        UnityHost.Run(120);
                    }
                    Assert.Equal(new[] { "127.0.0.2" }, network.Sessions.Keys);
                    Assert.Equal(("Ana", "SN-2"), (network.Sessions["127.0.0.2"].Student.Name, network.Sessions["127.0.0.2"].SerialNumber));

                    var button = Object.FindObjectsOfType<HButtonSimulatorSessionAction>().Single();
                    Assert.Equal("Ana", button.ButtonTitle.text);
                    Assert.Same(button.gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);

                    // A real server on the announced port lets the client connection the click
                    // starts complete.
                    Assert.True(UnityEngine.Networking.NetworkServer.Listen(port));
                    button.OnPointerClick(null);
                    Assert.True(NetworkTests.RunUntil(() => UnityEngine.Networking.NetworkServer.connections.Any(c => c != null)));
                    // The announcers' sockets are closed by now, so the session must time out of
                    // the list, and the deletion event reports its key.
                    Assert.True(UnityHost.RunUntil(() => network.Sessions.Count == 0, 600));
                    Assert.Equal(new[] { "127.0.0.2" }, deleted);
                }
                finally
                {
                    // These run even when an assert fails, so the listening port and the static
                    // NetworkServer state don't carry over into other tests.
                    network.StopNetwork();
                    UnityEngine.Networking.NetworkServer.Shutdown();
                }
            }
        }

        // The login FSM takes what the login screens read (the instructor's CPF, then the student's, as the CPF screen
        // hands them on) into the context and has the product's FSM log in. The training server (its mock answers here)
        // knows no such student (id 0): the registration popup asks; its cancel goes back to the login screen; its
        // accept confirms the registration and logs in again, and the student, registered now, reaches the main menu.
        // The logout (its waiting message first) clears the context.
        [Fact]
        public void TheLoginFsmHandsOnTheIdentityAndANewStudentConfirmsTheRegistration()
        {
            var data = MockModeData();
            var loginFake = Path.Combine(data, "configuration", "fakes", "loginResponse.xml");
            var registered = File.ReadAllText(loginFake);
            // Student id 0 is how the fake answer makes the student unknown. The original text is
            // put back before the accept, so the second login gets id 90.
            File.WriteAllText(loginFake, registered.Replace("<STUDENT_ID>90</STUDENT_ID>", "<STUDENT_ID>0</STUDENT_ID>"));
            using (var program = new RunningProgram(true, data))
            {
                var fsm = program.ProductFsm;
                var context = program.Resolve<IContextService>();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                var login = program.Resolve<ProductFsmFactory>().CreateLoginFsm().GetComponent<PlayMakerFSM>();
                Assert.True(UnityHost.RunUntil(() => login.ActiveStateName == "Identity", 60));
                Assert.Equal("3", login.FsmVariables.FindFsmString("gAuthenticationType").Value);

                ReadCpf(fsm, login, "InstructorCPF", "98765432100");
                ReadCpf(fsm, login, "StudentCPF", Cpf);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "ConfirmRegistration", 60));
                Assert.Equal((Cpf, "98765432100", "0"), (context.CurrentStudent.CPF, context.CurrentInstructor.CPF, context.CurrentStudent.ID));
                Press(DIALOG_SIGNAL.CANCEL);
                Assert.Equal("LoginScreen", fsm.ActiveStateName);
                // "0" after the cancel, "1" after the accept below.
                Assert.Equal("0", context.GetVariableValue<string>("ConfirmedRegistration"));

                ReadCpf(fsm, login, "StudentCPF", Cpf);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "ConfirmRegistration", 60));
                File.WriteAllText(loginFake, registered);
                Press(DIALOG_SIGNAL.ACCEPT);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
                Assert.Equal(("1", "90"), (context.GetVariableValue<string>("ConfirmedRegistration"), context.CurrentStudent.ID));

                // An ExerciseID set here makes the logout's clearing of the context visible.
                context.SetVariableValue("ExerciseID", "E1");
                program.MainMenuButton(2);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                // The waiting message goes to the current screen, the login screen (HudMenusTests).
                Assert.DoesNotContain("PseudoSimescarGUIService Message [ws_generic_waitingforresponse] waits for a screen", program.Log);
                Assert.Null(context.GetVariableValue<string>("ExerciseID"));
            }
        }

        // The login menu's update: the popup tells the versions (the content's and the one the updater left in the
        // user's environment, none here); its cancel button goes back to the login screen, its accept button quits the
        // simulator for the updater.
        [Fact]
        public void TheUpdatePopupsCancelGoesBackAndItsAcceptQuitsForTheUpdate()
        {
            using (var program = new RunningProgram(true))
            {
                var fsm = program.ProductFsm;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));

                Object.FindObjectOfType<HDES_LoginMenu>().updateButton.GetComponent<HFsmEventButton>().OnPointerClick(null);
                Assert.Equal("Update", fsm.ActiveStateName);
                var popup = (PopUpData)fsm.FsmVariables.GetFsmObject("gUpdatePopup").Value;
                Assert.Equal(("update_popup_title", 3), (popup.title, popup.buttons));
                Assert.Contains("PseudoSimescarGUIService Popup [DefaultBlockPopupPrefab] update_popup_title: update_popup_description_1 1.0 update_popup_description_2 update_popup_description_3", program.Log);
                Press(DIALOG_SIGNAL.CANCEL);
                Assert.Equal("LoginScreen", fsm.ActiveStateName);
                // One frame runs so that a quit requested by the cancel would show.
                UnityHost.Run(1);
                Assert.False(UnityHost.QuitRequested);

                Object.FindObjectOfType<HDES_LoginMenu>().updateButton.GetComponent<HFsmEventButton>().OnPointerClick(null);
                Press(DIALOG_SIGNAL.ACCEPT);
                Assert.True(UnityHost.QuitRequested);
            }
        }

        // The lifecycle: at the start the log files that the last run left (*.tmplog in the product's temporary log
        // folder) are closed into Temp (the code's Windows path: "Temp\<name>.smklog" in the working folder), other files
        // stay, and so does one whose Temp\<name>.smklog an earlier start left, while the others still close; the login
        // runs the installation's session batch, the main menu's exit its final batch and quits. Run as a program of its
        // own (RestartedProgram), the simulator's main menu's restart starts it again with its command line, and quits.
        [Fact]
        public void TheLogsAreClosedTheBatchesRunAndTheRestartQuits()
        {
            var product = "TellaDor" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var root = Directory.CreateTempSubdirectory().FullName;
            var data = Path.Combine(root, "data");
            Directory.Move(TempDataFolder.CopyOfData(), data);
            var batches = Path.Combine(root, "batches.txt");
            foreach (var batch in new[] { "SessionBatch", "FinalBatch" })
            {
                // The .bat files are shell scripts with a shebang so they run on Linux. Each
                // appends its name to batches.txt in the working folder, the root, which records
                // both order and count.
                File.WriteAllText(Path.Combine(root, batch + ".bat"), "#!/bin/sh\necho " + batch + " >> batches.txt\n");
                File.SetUnixFileMode(Path.Combine(root, batch + ".bat"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            }
            var logs = Path.Combine(Path.GetTempPath(), product, "Logs");
            Directory.CreateDirectory(logs);
            foreach (var file in new[] { "run1.tmplog", "run2.tmplog", "notes.txt" })
            {
                File.WriteAllText(Path.Combine(logs, file), file);
            }
            File.WriteAllText(Path.Combine(logs, "run0.tmplog"), "run0.tmplog");
            // On Linux the backslash is an ordinary file-name character, so this writes a file
            // literally named "Temp\run0.smklog" in the root. That is the name the code's Windows
            // path produces there, so run0.tmplog finds its target taken and must stay in Logs.
            File.WriteAllText(Path.Combine(root, "Temp\\run0.smklog"), "earlier");
            var workingFolder = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(root);
            try
            {
                using (var program = new RunningProgram(true, data, () => Application.productName = product))
                {
                    // Only the two run files with no existing target left Logs. notes.txt is not a
                    // .tmplog and stays.
                    Assert.Equal(new[] { "notes.txt", "run0.tmplog" }, Directory.GetFiles(logs).Select(Path.GetFileName).OrderBy(f => f));
                    // The file is moved with its contents, not recreated.
                    Assert.Equal("run1.tmplog", File.ReadAllText(Path.Combine(root, "Temp\\run1.smklog")));
                    Assert.True(File.Exists(Path.Combine(root, "Temp\\run2.smklog")));

                    var fsm = LogIn(program);
                    // The batch runs as its own process, so the wait is in real time. The exact
                    // text means it ran once.
                    Assert.True(NetworkTests.RunUntil(() => File.Exists(batches) && File.ReadAllText(batches) == "SessionBatch\n"));
                    fsm.SendEvent("Exit");
                    Assert.True(UnityHost.QuitRequested);
                    Assert.True(NetworkTests.RunUntil(() => File.ReadAllText(batches) == "SessionBatch\nFinalBatch\n"));
                }

                var starts = Path.Combine(root, "starts.txt");
                // The dotnet host path comes from the environment when set, otherwise "dotnet" is
                // found on the PATH.
                var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true };
                // Arguments: the test assembly, the "restart" mode, the file each start appends
                // its command line to, and the data folder.
                foreach (var argument in new[] { typeof(RestartedProgram).Assembly.Location, "restart", starts, data })
                {
                    start.ArgumentList.Add(argument);
                }
                using (var simulator = Process.Start(start))
                {
                    // Stdout is drained asynchronously so a full pipe cannot block the child
                    // before it exits.
                    var output = simulator.StandardOutput.ReadToEndAsync();
                    Assert.True(output.Wait(120000) && simulator.WaitForExit(10000));
                    Assert.Equal(0, simulator.ExitCode);
                }
                var lines = File.ReadAllLines(starts);
                // Two lines: the first start and the restarted one. Equal lines mean the restart
                // reused the same command line.
                Assert.Equal(2, lines.Length);
                Assert.Equal(lines[0], lines[1]);
                Assert.EndsWith("TellaDor.Tests.dll restart " + starts + " " + data, lines[1]);
            }
            finally
            {
                Directory.SetCurrentDirectory(workingFolder);
            }
        }

        // Behind the checks, as a user does it: the student logs in; returns the product's FSM, in the main menu.
        private static PlayMakerFSM LogIn(RunningProgram program)
        {
            var fsm = program.ProductFsm;
            Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
            program.LogIn();
            return fsm;
        }

        // A copy of the data in mock mode (Configuration_EnableWebservices 0): the interop service answers from the fakes.
        internal static string MockModeData()
        {
            var data = TempDataFolder.CopyOfData();
            var application = Path.Combine(data, "configuration", "Application.xml");
            // The replace needs this exact attribute text. If the file's text differs, the copy
            // stays in web-service mode.
            File.WriteAllText(application, File.ReadAllText(application).Replace("key=\"Configuration_EnableWebservices\" value=\"1\"", "key=\"Configuration_EnableWebservices\" value=\"0\""));
            return data;
        }

        // What the CPF screen does with the digits it read: they go to the login FSM's variable that its screen data
        // names, and its event to the product's FSM and the login FSM.
        private static void ReadCpf(PlayMakerFSM fsm, PlayMakerFSM login, string readEvent, string cpf)
        {
            // The digits are stored before the events, so the states the events enter read the new
            // value.
            login.FsmVariables.FindFsmString("gCPF").Value = cpf;
            fsm.SendEvent(readEvent);
            login.SendEvent(readEvent);
        }

        // A Training Manager file (.tm), as the editor saves it: an exercise template with its parameters' values, those
        // of the free practice (the wizard starts from the product's) with the given ones changed.
        private static string TmExercise(string id, params (string Key, string[] Values)[] changed)
        {
            var freePractice = XElement.Load(Path.Combine(TellaDorHost.FindDataFolder(), "configuration", "data", "ExercisesTemplates", "FreePractice.plain.xml"));
            // Each free practice parameter becomes a one-value array. ToDictionary throws on a
            // duplicate key.
            var parameters = freePractice.Descendants("parameter").ToDictionary(p => p.Attribute("key").Value, p => new[] { p.Attribute("value").Value });
            foreach (var parameter in changed)
            {
                // A given key replaces the free practice's values or, if absent there, is added.
                parameters[parameter.Key] = parameter.Values;
            }
            return new XElement("ExercisesDB", new XElement("ExerciseTemplate", new XAttribute("id", id), new XAttribute("title", id),
                new XElement("Parameters", parameters.Select(p => new XElement("parameter", new XAttribute("key", p.Key), p.Value.Select(v => new XElement("value", v))))))).ToString();
        }

        // What a user's click on the active button of the last popup with that signal does.
        internal static void Press(DIALOG_SIGNAL signal)
        {
            // Single throws unless exactly one active button carries the signal. Inactive buttons
            // of earlier popups are excluded by activeSelf.
            var button = Object.FindObjectsOfType<HDialogButton>().Single(b => b.DialogSignal == signal && b.gameObject.activeSelf);
            button.OnPointerClick(null);
        }
    }
}
