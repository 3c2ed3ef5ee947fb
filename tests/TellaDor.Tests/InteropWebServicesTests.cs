using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SMKsocratesCOMDLL;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Interop;
using UnityEngine;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // Interop and web services as the program joins them: the interop service's SOAP requests to the training server's
    // stand-in (and its mock answers), the web-service runner under the start-up checks, the SimFleet registration
    // check through Cerberus, the Nitgen fingerprint reader, and the translation of the backend's exercise parameters.
    public class InteropWebServicesTests
    {
        /// <summary>
        /// This is what EnterCpf types. 373 finds it in the login, and 568 keys the schedule by it.
        /// </summary>
        private const string Cpf = "12345678901";

        // The product FSM's interop states: the initial login finds no student (106: the login screen), the student's
        // login (the CPF typed on the login screen) is answered with their profile and session, an exercise of the
        // teaching plan that the server does not know shows its error (accepted with its button), the menu's logout logs the student out and the initial login asks for a login again.
        [Fact]
        public void TheFsmsInteropStatesSendTheirRequestsAndFollowTheAnswers()
        {
            using (var program = new RunningProgram(true))
            {
                var fsm = program.ProductFsm;
                var context = program.Resolve<IContextService>();
                var results = new List<IInterOpResult>();
                program.Resolve<IInteropService>().OnInteropResult += results.Add;
                // E404 is in no SocratesServer.Exercises entry, which gives the error below.
                SocratesServer.Courses.Add(TeachingPlanTests.Course("C1", "Basic driving", TeachingPlanTests.Exercise("E404", "Unknown", "0", "-1")));
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));

                program.EnterCpf();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
                // results holds five entries against six requests. The first request, the initial
                // login with no CPF (372), has no result here.
                Assert.Equal((0, LOGIN_CODES.LOGIN_CONTINUE), (results[0].ReturnCode, Assert.IsType<LoginInteropResult>(results[0]).loginCodes));
                Assert.Equal(("1", "1"), (context.CurrentStudent.ID, context.GetVariableValue<string>("SessionID")));

                program.ConfirmTeachingPlanExercise(0);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Error", 60));
                var info = Assert.IsType<ExerciseInfoInteropResult>(results[1]);
                Assert.Equal((1, 31, 1), (info.ReturnCode, info.ErrorGroup, info.ErrorCode));
                Assert.Equal("Exercise E404 is not known to this server", HudMenusTests.DefaultPopup().messageLabel.text);

                SessionFsmsTests.Press(DIALOG_SIGNAL.ACCEPT);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
                // Button 2 is the logout.
                program.MainMenuButton(2);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));

                Assert.Equal(new[] { typeof(LoginInteropResult), typeof(ExerciseInfoInteropResult), typeof(InitialLoginInteropResult), typeof(LogoutInteropResult), typeof(InitialLoginInteropResult) },
                    results.Select(r => r.GetType()));
                // After the logout the initial login finds no student again, so it returns 106.
                Assert.Equal(new[] { 0, 1, 0, 0, 106 }, results.Select(r => r.ReturnCode));
                Assert.Equal(new[] { "LOGIN_REQUEST", "LOGIN_REQUEST", "EXERCISE_INFO_REQUEST", "LOGIN_REQUEST", "LOGOUT_REQUEST", "LOGIN_REQUEST" },
                    SocratesServer.Requests.Select(r => XDocument.Parse(r).Root.Name.LocalName));
                Assert.DoesNotContain("<STUDENT_CPF>", SocratesServer.Requests[0]);
                Assert.Contains("<STUDENT_CPF>" + Cpf + "</STUDENT_CPF>", SocratesServer.Requests[1]);
            }
        }

        // Mock mode (Configuration_EnableWebservices 0): the interop service answers from the fake XML files of
        // configuration/fakes and sends nothing to the server; a fake that is not the answer's XML is a login error
        // (31.3), and with the right one the student logs in and runs a free practice with the mocked session, whose
        // replay is written under the session's one id.
        [Fact]
        public void InMockModeTheInteropServiceAnswersFromTheFakeFiles()
        {
            var data = TempDataFolder.CopyOfData();
            var application = Path.Combine(data, "configuration", "Application.xml");
            // The Replace needs the attribute text exactly as written. If it matched nothing, web
            // services would stay on and 417 would fail.
            File.WriteAllText(application, File.ReadAllText(application).Replace("key=\"Configuration_EnableWebservices\" value=\"1\"", "key=\"Configuration_EnableWebservices\" value=\"0\""));
            var loginFake = Path.Combine(data, "configuration", "fakes", "loginResponse.xml");
            var login = File.ReadAllText(loginFake);
            // "LOGIN_RESPONSE>" matches both the opening and the closing tag, so the fake stays
            // well-formed XML but with the wrong root.
            File.WriteAllText(loginFake, login.Replace("LOGIN_RESPONSE>", "LOGIN_ANSWER>"));
            using (var program = new RunningProgram(true, data))
            {
                var fsm = program.ProductFsm;
                var context = program.Resolve<IContextService>();
                var results = new List<IInterOpResult>();
                program.Resolve<IInteropService>().OnInteropResult += results.Add;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));

                program.EnterCpf();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Error", 60));
                Assert.StartsWith("Error [31.3]", HudMenusTests.DefaultPopup().messageLabel.text);
                SessionFsmsTests.Press(DIALOG_SIGNAL.ACCEPT);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));

                // This restores the original fake.
                File.WriteAllText(loginFake, login);
                // The path is relative to the working folder. It is deleted first so that 411
                // proves this run wrote it. 900 is the mock's session id (408).
                var replay = Path.GetFullPath("Temp/replay_900.smkrz");
                File.Delete(replay);
                program.StartFreePractice();
                Assert.Equal(("90", "Mock student", "900"), (context.CurrentStudent.ID, context.CurrentStudent.Name, context.GetVariableValue<string>("SessionID")));
                program.SimulationFsm.SendEvent("EndExercise");
                program.AcceptResults();
                Assert.True(File.Exists(replay));
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                Assert.Equal(new[] { "LoginInteropResult", "InitialLoginInteropResult", "LoginInteropResult", "BeginExerciseInteropResult", "EndResult", "InitialLoginInteropResult" },
                    results.Select(r => r.GetType().Name));
                // 3 is the wrong fake's login error (31.3 in the popup). 106 comes from each
                // initial login.
                Assert.Equal(new[] { 3, 106, 0, 0, 0, 106 }, results.Select(r => r.ReturnCode));
                Assert.Equal("Mock session ended", results[4].Message);
                // Mock mode sends nothing, not even the initial login.
                Assert.Empty(SocratesServer.Requests);
            }
        }

        // Started as its users start it, the installation check (SystemCheckWS through the runner) refuses: code 2,
        // resolved in group 7. The registration check that only a passed installation check leads to (CheckSim: the
        // HWID, serial number and check-sim calls through Cerberus), run in its state, refuses too: its refusal
        // reaches CheckSimAction, which stops the FSM in CheckFailed with the error 32.2; no simulator info is kept.
        [Fact]
        public void TheStartUpChecksRefuseThroughTheRunnerAndCerberusAndStopTheFsm()
        {
            using (var program = new RunningProgram())
            {
                var fsm = program.ProductFsm;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "CheckFailed", 60));
                Assert.Contains(program.Log, l => l.Contains("SystemCheck.result: 2 , SystemCheck.message This machine has no licence for product model 1"));

                // The FSM does not reach CheckSim after a failed installation check, so it is
                // forced there.
                fsm.Fsm.SetState("CheckSim");
                UnityHost.Run(2);

                Assert.Equal("CheckFailed", fsm.ActiveStateName);
                var popup = (PopUpData)fsm.FsmVariables.GetFsmObject("gLoginError").Value;
                Assert.Equal("ERROR: 32.2", popup.title);
                Assert.Contains("not registered", popup.message);
                foreach (var response in new[] { "GET_HWID_RESPONSE", "GET_SERIAL_NUMBER_RESPONSE", "CHECK_SIM_RESPONSE" })
                {
                    // Each of the three Cerberus calls was made and answered with 2.
                    Assert.Contains(program.Log, l => l.StartsWith("<" + response + "><RETURN_CODE>2</RETURN_CODE>"));
                }
                var context = program.Resolve<IContextService>();
                // Null and empty both give an empty concatenation, so neither value may hold text.
                Assert.Equal(string.Empty, context.GetVariableValue<string>("Simulator_HWID") + context.GetVariableValue<string>("Simulator_Serial_Number"));
                Assert.DoesNotContain(program.Log, l => l.Contains("Operation ValidateAction successfull"));
                Assert.Empty(SocratesServer.Requests);
            }
        }

        // The runner's own rules, on a call of its own (no call that the program makes names a fake file or carries a
        // hidden field, and the stand-ins answer at once): the log hides the sensitive fields (each time they stand), the fake transactions of
        // the call's file (two levels above the data folder) are replayed in turn and from the first again, a call
        // that gets no answer times out after 120 s, and an empty request ends the call at once.
        [Fact]
        public void TheRunnerHidesSensitiveFieldsReplaysFakeTransactionsAndTimesOut()
        {
            var root = Directory.CreateTempSubdirectory().FullName;
            var data = Path.Combine(root, "Simulator", "data");
            // Directory.Move needs the parent of its destination to exist.
            Directory.CreateDirectory(Path.GetDirectoryName(data));
            Directory.Move(TempDataFolder.CopyOfData(), data);
            TempDataFolder.AddParams(data, "Application.xml", "<Param key=\"fakeProbeResponse\" value=\"\" />");
            var fakes = Path.Combine(root, "fakeProbeResponse.xml");
            // The file's index names the last transaction replayed. Starting from 0, the calls
            // take 1, 0, 1 (codes 4, 0, 4) and leave 1 stored (477).
            File.WriteAllText(fakes, "<transactions index=\"0\"><transaction index=\"0\"><PROBE_RESPONSE><RETURN_CODE>0</RETURN_CODE></PROBE_RESPONSE></transaction>" +
                "<transaction index=\"1\"><PROBE_RESPONSE><RETURN_CODE>4</RETURN_CODE></PROBE_RESPONSE></transaction></transactions>");
            using (var program = new RunningProgram(true, data))
            {
                var configuration = program.Resolve<IConfiguration>();
                var codes = new List<int>();
                for (var i = 0; i < 3; i++)
                {
                    // SERIAL_NUMBER stands twice, so the masking must cover each. "SN-4711" has 7
                    // characters, as the masked text says.
                    var call = new ProbeWS(configuration, "fakeProbeResponse", "<PROBE_REQUEST><SERIAL_NUMBER>SN-4711</SERIAL_NUMBER><HWID>H-1</HWID><SERIAL_NUMBER>SN-4712</SERIAL_NUMBER></PROBE_REQUEST>");
                    codes.Add(call.Run().GetReturnCode());
                }
                Assert.Equal(new[] { 4, 0, 4 }, codes);
                Assert.Contains("<transactions index=\"1\">", File.ReadAllText(fakes));
                Assert.Contains(program.Log, l => l.Contains("<SERIAL_NUMBER>###(7 characters)###</SERIAL_NUMBER><HWID>H-1</HWID>"));
                Assert.DoesNotContain(program.Log, l => l.Contains("SN-4711") || l.Contains("SN-4712"));

                // With no fake key, the call has no fake to replay.
                var unanswered = new ProbeWS(configuration, string.Empty, "<PROBE_REQUEST/>");
                WSResult result = null;
                unanswered.AsynchronousExecution(r => result = r);
                var start = Time.time;
                // There must be no answer up to 119 s, polled in 1 s frames. The answer must then
                // come by 121 s.
                while (Time.time - start < 119f)
                {
                    Assert.False(unanswered.CheckResponse());
                    UnityHost.Frame(1f);
                }
                while (!unanswered.CheckResponse())
                {
                    UnityHost.Frame(1f);
                }
                Assert.InRange(Time.time - start, 120f, 121f);
                // 7715 and 7714 lie 15 and 14 above ErrorOffset's 7700.
                Assert.Equal(7715, result.GetReturnCode());
                Assert.StartsWith("Simulator timeout exceded. Timeout: 120 sec.", result.GetResultMessage());

                // An empty request ends the call without any waiting.
                Assert.Equal(7714, new ProbeWS(configuration, string.Empty, string.Empty).Run().GetReturnCode());
            }
        }

        // The login screen reads the student's and the instructor's fingers: NitgenFingerprintService runs the reader's
        // program (its stand-in) and reads the three files it writes, which go; with no finger on the reader the read
        // fails. The fingerprints, put in the student and the instructor (SetContextFingerprintInfo's work), are what
        // the login sends (not the log) and what the server knows them by.
        [Fact]
        public void TheReadersFilesBecomeTheFingerprintsThatTheLoginSends()
        {
            var data = TempDataFolder.CopyOfData();
            var folder = Path.Combine(data, "Fingerprint");
            using (var program = new RunningProgram(true, data))
            {
                var fsm = program.ProductFsm;
                var context = program.Resolve<IContextService>();
                var reader = program.Resolve<IFingerprintService>();
                var done = new List<bool>();
                // Each read adds one bool, true when the read succeeded.
                reader.ReadFingerprintDone += done.Add;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));

                // The program's end comes on a thread of its own (Process.Exited): frames run for up to 10 s of real time.
                reader.ReadFingerPrint();
                Assert.True(NetworkTests.RunUntil(() => done.Count == 1));
                Assert.False(done[0]);

                var people = new IFingerPrintInfo[] { context.CurrentStudent, context.CurrentInstructor };
                foreach (var person in people)
                {
                    var finger = person == people[0] ? "student" : "instructor";
                    File.WriteAllText(Path.Combine(folder, "finger.txt"), "FIR-" + finger + "\nJPG-" + finger + "\nWSQ-" + finger + "\n");
                    reader.ReadFingerPrint();
                    // The failed read was the first, so this read is the second or the third.
                    Assert.True(NetworkTests.RunUntil(() => done.Count == (person == people[0] ? 2 : 3)));
                    Assert.True(done.Last());
                    person.FingerprintTextFIR = reader.SocratesFingerprint;
                    person.FingerprintBase64JPG = reader.ProSimuladorFingerprint;
                    person.FingerprintBase64WSQ = reader.WSQFingerprint;
                }
                // finger.txt and the three written files are gone, leaving only the reader's
                // program.
                Assert.Equal(new[] { "NitgenProgram.exe" }, Directory.GetFiles(folder).Select(Path.GetFileName));

                fsm.SendEvent("Login");
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
                var request = SocratesServer.Requests.Last();
                Assert.Contains("<STUDENT_FINGERPRINT>FIR-student</STUDENT_FINGERPRINT><INSTRUCTOR_FINGERPRINT>FIR-instructor</INSTRUCTOR_FINGERPRINT>" +
                    "<STUDENT_BIO>JPG-student</STUDENT_BIO><INSTRUCTOR_BIO>JPG-instructor</INSTRUCTOR_BIO><STUDENT_WSQ>WSQ-student</STUDENT_WSQ><INSTRUCTOR_WSQ>WSQ-instructor</INSTRUCTOR_WSQ>", request);
                // The fingerprints reach the request but not the log.
                Assert.DoesNotContain(program.Log, l => l.Contains("FIR-student") || l.Contains("JPG-instructor"));
                Assert.Equal("1", context.CurrentStudent.ID);
                Assert.Contains(program.Log, l => l.Contains("<INSTRUCTOR_PROFILE>"));
            }
        }

        // The backend's exercise parameters become the simulator's: the exercise scheduled for the student comes with
        // the login in the backend's values (a scenario number that the translator does not know is the Testland; a
        // vehicle that is no number stays as it is), and the confirmation's accept runs it with the simulator's values,
        // which the scene takes (the dusk, the rain); once its session has ended, an exercise of the teaching plan is
        // translated the same way.
        [Fact]
        public void TheBackendsExerciseParametersAreTranslatedToTheSimulators()
        {
            using (var program = new RunningProgram(true))
            {
                // S1 is given in the backend's values. At 577, scenario 9 becomes Testland, 19
                // becomes DUSK, 1 becomes RAINY and 2 becomes AUTOMATIC. Weight 50 becomes "0.50",
                // and the absent CHARGE_TYPE becomes PASSENGERS.
                SocratesServer.Exercises["S1"] = new Dictionary<string, string>
                {
                    { "SCENARIO", "9" }, { "DAYTIME", "19" }, { "WEATHER_TYPE", "1" }, { "VEHICLE_TYPE", "RIGID_TRUCK" }, { "TRANSMISSION_TYPE", "2" }, { "WEIGHT_CHARGE", "50" }
                };
                // E2 is a teaching-plan exercise. At 588, vehicle 4 becomes
                // MERCEDES_ACTROS_TRAILER, CHARGE_TYPE 2 becomes BACK, and the absent
                // WEIGHT_CHARGE becomes "0.00".
                SocratesServer.Exercises["E2"] = new Dictionary<string, string>
                {
                    { "SCENARIO", "2" }, { "DAYTIME", "7" }, { "WEATHER_TYPE", "0" }, { "VEHICLE_TYPE", "4" }, { "TRANSMISSION_TYPE", "1" }, { "CHARGE_TYPE", "2" }
                };
                // The schedule, keyed by CPF, sends the login to Confirmation with S1 instead of
                // to the main menu.
                SocratesServer.Schedules[Cpf] = "S1";
                SocratesServer.Courses.Add(TeachingPlanTests.Course("C1", "Basic driving", TeachingPlanTests.Exercise("E2", "Trailer", "0", "-1")));
                var fsm = program.ProductFsm;
                var context = program.Resolve<IContextService>();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                program.EnterCpf();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
                Assert.Equal("S1", context.GetVariableValue<string>("ExerciseID"));
                var keys = new[] { "SCENARIO", "DAYTIME", "WEATHER_TYPE", "VEHICLE_TYPE", "TRANSMISSION_TYPE", "WEIGHT_CHARGE", "CHARGE_TYPE" };
                Assert.Equal(new[] { "Testland", "DUSK", "RAINY", "RIGID_TRUCK", "AUTOMATIC", "0.50", "PASSENGERS" }, keys.Select(k => context.OriginalExerciseParameteres[k]));

                UnityHost.Run(1);
                Device.Press(RewiredActions.Menu_Menu_Accept);
                // The limit is larger because the scene loads before Exercise.
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));
                // The scene's values are kept as the modified parameters.
                Assert.Equal(("DUSK", "RAINY"), (context.ModifiedExerciseParameteres["DAYTIME"], context.ModifiedExerciseParameteres["WEATHER_TYPE"]));
                Assert.Contains(SocratesServer.Requests, r => r.StartsWith("<SESSION_BEGIN_REQUEST>") && r.Contains("<EXERCISE_ID>S1</EXERCISE_ID>"));
                program.EndExercise();

                // After the session ends, the teaching plan's exercise goes through the same
                // translation.
                program.ConfirmTeachingPlanExercise(0);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
                Assert.Equal(new[] { "Testland", "DAWN", "SUNNY", "MERCEDES_ACTROS_TRAILER", "MANUAL", "0.00", "BACK" }, keys.Select(k => context.OriginalExerciseParameteres[k]));
            }
        }

        // A web-service call of the test's: it sends its request and reads the RETURN_CODE of the answer (a fake one,
        // from the file its fake key names, or none when it has no key).
        private sealed class ProbeWS : WS
        {
            private readonly string fakeKey;
            private readonly string request;

            public ProbeWS(IConfiguration configuration, string fakeKey, string request)
            {
                Configuration = configuration;
                this.fakeKey = fakeKey;
                this.request = request;
            }

            public WSResult Run()
            {
                WSResult result = null;
                AsynchronousExecution(r => result = r);
                while (result == null && !CheckResponse())
                {
                }
                return result;
            }

            public override bool IsError(int errorCode) { return errorCode != 0; }
            protected override void Init() { }
            protected override bool IsEnabled() { return true; }
            protected override string GetFakeRequestKey() { return string.Empty; }
            /// <summary>
            /// A fake answer comes only from the file that this key names.
            /// </summary>
            protected override string GetFakeResponseKey() { return fakeKey; }
            protected override string WriteRequest() { return request; }
            protected override bool CallInThread() { return false; }
            /// <summary>
            /// There is no real transport: any answer comes from the fake or from the runner.
            /// </summary>
            protected override string Request(string request) { return string.Empty; }
            /// <summary>
            /// This expects a root with a RETURN_CODE child; any other answer throws here.
            /// </summary>
            protected override WSResult ReadResponse(string response) { return new WSResult(int.Parse(XDocument.Parse(response).Root.Element("RETURN_CODE").Value), response, this); }
            protected override string RequestSummary() { return string.Empty; }
            protected override string ResponseSummary() { return string.Empty; }
            protected override int ErrorOffset() { return 7700; }

            /// <summary>
            /// Every error goes to group 77 with its own code and message, and none interrupts.
            /// </summary>
            protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
            {
                groupErrorCode = "77";
                errorCode = internalErrorCode.ToString();
                errorMessage = internalErrorMessage;
                hasToInterrupt = false;
            }
        }
    }
}
