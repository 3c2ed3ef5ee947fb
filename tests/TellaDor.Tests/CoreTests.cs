using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MovementEffects;
using Rewired;
using SMKsocratesCOMDLL;
using TellaDor.Services;
using TellaDor.Services.Replay;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The core of the program as its start and its free practice join it: the exercise and its template, the student's
    // and instructor's profiles, the data bus and the coroutine service.
    public class CoreTests : IDisposable
    {
        public void Dispose()
        {
            // Runs after each test, passed or failed, so the input set by one test is reset before
            // the next.
            ReInput.Reset();
        }

        // Behind the checks: the free practice is the exercise of the configuration's template (read from its XML at the
        // start), with no title or description of its own: it shows the template's. The template's values, one changed by
        // the user, are its parameters, which the session's begin writes to the training server as XML; at the end the simulator writes the exercise with them into its replay, whose
        // top the replay list reads back: the template, its title, an empty description (the template has none), the
        // parameters.
        [Fact]
        public void TheFreePracticeIsTheTemplatesExerciseAndItsReplayKeepsTheTemplatesTitle()
        {
            // Environment variables are shared by the whole process, so the previous Temp is put
            // back in the finally block.
            var previousTemp = Environment.GetEnvironmentVariable("Temp");
            // ReplayFileManager decompresses into the folder of the environment variable Temp (set on Windows).
            Environment.SetEnvironmentVariable("Temp", Directory.CreateTempSubdirectory().FullName);
            try
            {
                using (var program = new RunningProgram(true))
                {
                    var context = program.Resolve<IContextService>();
                    var template = program.Resolve<Configuration.IConfiguration>().ExerciseTemplatesDB["FreePractice"];
                    Assert.Equal(("free_practice_title", null, 1800), (template.Title, template.Description, template.ExerciseTime));

                    program.StartFreePractice(("DAYTIME", "NIGHT"));
                    var exercise = context.CurrentExerciseConfiguration;
                    Assert.Same(template, exercise.ExerciseTemplate);
                    Assert.Equal("free_practice_title", exercise.Title);
                    // The user's DAYTIME replaces the template's value instead of adding one, so
                    // the count stays the template's.
                    Assert.Equal(template.Parameters.Length, context.OriginalExerciseParameteres.Count);
                    Assert.Equal(("NIGHT", "Testland"), (context.OriginalExerciseParameteres["DAYTIME"], context.OriginalExerciseParameteres["SCENARIO"]));
                    var begin = SocratesServer.Requests.Last(r => r.StartsWith("<SESSION_BEGIN_REQUEST>"));
                    // SESSION_TIME is the template's 1800, and SCENARIO is the default Testland.
                    // The elements are expected in this order.
                    Assert.Contains("<EXERCISE_CONFIG><SESSION_TIME>1800</SESSION_TIME><SCENARIO>Testland</SCENARIO><SPAWN_POINT>1</SPAWN_POINT><DAYTIME>NIGHT</DAYTIME>", begin);
                    program.EndExercise();

                    var replay = Path.GetFullPath("Temp/replay_" + context.GetVariableValue<string>("SessionID") + ".smkrz");
                    ReplayTopInformation top;
                    Assert.True(program.Resolve<ReplayFileManager>().ReadTopFileInformationAndClose(replay, out top));
                    var recorded = top.exercise.exerciseConfiguration;
                    // The description stays null, because neither the free practice nor the
                    // template has one.
                    Assert.Equal(("FreePractice", "free_practice_title", null), (recorded.ExerciseTemplate.Id, recorded.Title, recorded.Description));
                    Assert.Equal(context.OriginalExerciseParameteres, top.exercise.ExerciseParams);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("Temp", previousTemp);
            }
        }

        // Behind the checks: the training server knows the first student's profile (its stand-in, as the host registers
        // it). The instructor's CPF goes to the login FSM (as a login screen hands it), the student types the CPF on the
        // login screen; the login clones the
        // server's profile (name, gender, age, postal code, photo) into the context's student, who keeps the CPF read,
        // and the session begin names both. The logout clears both profiles: the next student, who logs in with the CIP,
        // sends nothing of the first student or the instructor, and gets a profile without age and with a gender code
        // that the profile does not know (male, age 0).
        [Fact]
        public void TheLoginClonesTheServersProfileAndTheLogoutClearsItForTheNextStudent()
        {
            using (var program = new RunningProgram(true))
            {
                SocratesServer.Profiles["11122233344"] = new Dictionary<string, string>
                {
                    { "STUDENT_NAME", "Ana Ruiz" }, { "STUDENT_GENDER", "1" }, { "STUDENT_AGE", "34" }, { "STUDENT_POSTAL_CODE", "06700" }, { "STUDENT_PICTURE", "iVBORw0KGgo=" }
                };
                SocratesServer.Profiles["CIP-77"] = new Dictionary<string, string> { { "STUDENT_NAME", "Luis Mora" }, { "STUDENT_GENDER", "X" } };
                var fsm = program.ProductFsm;
                var context = program.Resolve<IContextService>();
                var student = context.CurrentStudent;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                var login = program.Resolve<ProductFsmFactory>().CreateLoginFsm().GetComponent<PlayMakerFSM>();
                Assert.True(UnityHost.RunUntil(() => login.ActiveStateName == "Identity", 60));

                // The CPF is placed in gCPF before the event, as a login screen hands it.
                login.FsmVariables.FindFsmString("gCPF").Value = "98765432100";
                login.SendEvent("InstructorCPF");
                program.EnterCpf("11122233344");
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
                Assert.Equal(("1", "Ana Ruiz", GenderEnum.FEMALE, 34, "06700", "iVBORw0KGgo=", "11122233344"),
                    (student.ID, student.Name, student.Gender, student.Age, student.ZIP, student.Photo, student.CPF));
                program.StartFreePractice();
                var begin = SocratesServer.Requests.Last(r => r.StartsWith("<SESSION_BEGIN_REQUEST>"));
                Assert.Contains("<STUDENT_ID>1</STUDENT_ID>", begin);
                Assert.Contains("<INSTRUCTOR_CPF>98765432100</INSTRUCTOR_CPF>", begin);
                program.EndExercise();

                program.MainMenuButton(2);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                // After the logout the student is back to -1 and -, with an empty CPF, and the
                // instructor's CPF is empty too.
                Assert.Equal(("-1", "-", string.Empty, string.Empty), (student.ID, student.Name, student.CPF, context.CurrentInstructor.CPF));
                // The CIP goes on the same student object, which the StudentCIP event then logs
                // in.
                student.CIP = "CIP-77";
                login.SendEvent("StudentCIP");
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
                var second = SocratesServer.Requests.Last(r => r.StartsWith("<LOGIN_REQUEST>"));
                Assert.Contains("<STUDENT_CIP>CIP-77</STUDENT_CIP>", second);
                Assert.DoesNotContain("11122233344", second);
                Assert.DoesNotContain("98765432100", second);
                Assert.Equal(("3", "Luis Mora", GenderEnum.MALE, 0, null), (student.ID, student.Name, student.Gender, student.Age, student.ZIP));
            }
        }

        // Behind the checks, in a free practice: the truck's writers write the throttle into the bus every frame; a reader
        // of its writes gets each one until it unsubscribes, a reader of its changes only the changes. A key that no
        // writer wrote (the truck has no snowplow) cannot be read: the bus names it; asking for it is false, and so is
        // asking for a value of another type; a key is found by its name too.
        [Fact]
        public void TheDataBusGivesItsReadersTheWritesOrTheChangesOfTheTrucksValues()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var bus = program.Scene.Resolve<IDataBusService>();
                var writes = new List<float>();
                var changes = new List<float>();
                // The handler is kept in a variable so that the same delegate can be unsubscribed
                // below.
                Action<DataBusObject> onWrite = value => writes.Add((float)value.Value);
                bus.SubscribeOnWriteValue(DataBusKey.GasPedal, onWrite);
                bus.SubscribeOnChangeValue(DataBusKey.GasPedal, value => changes.Add((float)value.Value));

                Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                UnityHost.Run(3);
                Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.25f);
                UnityHost.Run(3);
                bus.UnsubscribeOnWriteValue(DataBusKey.GasPedal, onWrite);
                Device.SetAxis(RewiredActions.Vehicle_Throttle, 0f);
                UnityHost.Run(3);

                // There is one write per frame: three at 0.5, then three at 0.25, and none after
                // the unsubscribe. The change reader stays subscribed, so it also gets the 0, but
                // it gets each value only once.
                Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 0.25f, 0.25f, 0.25f }, writes);
                Assert.Equal(new[] { 0.5f, 0.25f, 0f }, changes);
                var unwritten = Assert.Throws<KeyNotFoundException>(() => bus.Read(DataBusKey.SnowVolume));
                Assert.Contains(DataBusKey.SnowVolume.ToString(), unwritten.Message);
                DataBusObject value;
                Assert.False(bus.TryRead(DataBusKey.SnowVolume, out value));
                int asInt;
                // The pedal holds a float, so asking for an int is false instead of a cast.
                Assert.False(bus.TryRead(DataBusKey.GasPedal, out asInt));
                Assert.True(bus.TryRead(DataBusKey.GasPedal.key, out value));
                Assert.Equal(0f, value.Value);
            }
        }

        // Behind the checks, in a free practice: the coroutine service runs the coroutines of objects that are not
        // components, each owner on a Timing of its own on the service's object: the telemetry's network sender and the
        // dashboard's fuel gauge from the start of the exercise, the truck's gearbox when a sequential shift in D starts its temporary manual mode (10 s).
        // A second shift 5 s later stops that coroutine and starts it again: the gearbox is back in D 10 s after the
        // second shift, not the first. At the end of the exercise the telemetry stops its own.
        [Fact]
        public void TheCoroutineServiceRunsTheCoroutinesOfEachOwnerOnItsOwnTiming()
        {
            using (var program = new RunningProgram(true))
            {
                var service = (CoroutineService)program.Resolve<ICoroutineService>();
                // The Timings taken before the start, so that the difference afterwards is only
                // what the exercise adds.
                var before = service.GetComponents<Timing>();
                program.StartFreePractice(("TRANSMISSION_TYPE", "AUTOMATIC"));
                // The telemetry's network sender and the dashboard's fuel gauge (its needles).
                var started = service.GetComponents<Timing>().Except(before).ToArray();
                Assert.Equal(2, started.Length);
                var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var gearbox = truck.GetInteriorComponent<IGearbox>();
                var data = truck.VehicleBase.data;

                // The shift in D; VPP reports M, the mode that the gearbox asked for.
                data.Set(Channel.Vehicle, 13, (int)Gearbox.AutomaticGear.D);
                UnityHost.Frame();
                Device.SetButton(RewiredActions.Gearbox_SecuencialGearDown, true);
                UnityHost.Frame();
                data.Set(Channel.Vehicle, 13, (int)Gearbox.AutomaticGear.M);
                Device.SetButton(RewiredActions.Gearbox_SecuencialGearDown, false);
                UnityHost.Run(2);
                Assert.True(gearbox.IsTemporalMode);
                // The gearbox adds one Timing to the two started with the exercise.
                Assert.Equal(before.Length + 3, service.GetComponents<Timing>().Length);
                // Run counts frames at 60 per second, so this is 5 s. The second shift comes 5 s
                // after the first, and 6 s later (11 s after the first) the mode is still on.
                UnityHost.Run(5 * 60);
                Device.Press(RewiredActions.Gearbox_SecuencialGearDown);
                UnityHost.Run(6 * 60);
                Assert.True(gearbox.IsTemporalMode);
                Assert.Equal((int)Gearbox.AutomaticGear.M, data.Get(Channel.Input, 6));
                // 11 s after the second shift, past its 10 s, the gearbox is back in D.
                UnityHost.Run(5 * 60);
                Assert.False(gearbox.IsTemporalMode);
                Assert.Equal((int)Gearbox.AutomaticGear.D, data.Get(Channel.Input, 6));

                program.EndExercise();
                // One frame after the end, the telemetry's Timing is destroyed and compares equal
                // to null. The fuel gauge's Timing stays.
                UnityHost.Run(1);
                var stopped = Assert.Single(started, timing => timing == null);
                Assert.DoesNotContain(stopped, service.GetComponents<Timing>());
            }
        }
    }
}
