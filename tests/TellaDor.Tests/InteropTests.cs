using System.Collections.Generic;
using System.Linq;
using SMKsocratesCOMDLL;
using TellaDor.Services;
using TellaDor.Services.Interop;
using Xunit;

namespace TellaDor.Tests
{
    // Interop with the training back-end: LegacyProInteropService's logins, session and logout through the Socrates server stand-in.
    public class InteropTests
    {
        [Fact]
        public void LoginsSessionAndLogoutGoToTheTrainingServerAndComeBackAsInteropResults()
        {
            using (var program = new RunningProgram())
            {
                var context = program.Resolve<IContextService>();
                var interop = program.Resolve<IInteropService>();
                var results = new List<IInterOpResult>();
                // Each call's result is in the list when the call returns, so every step reads
                // results.Last().
                interop.OnInteropResult += results.Add;
                // The registration step fills the simulator info that the requests carry (the check itself refuses here).
                program.Resolve<ISimFleetService>().SynchronousValidateSystem();

                // Before any student login, the server answers 106 in group 31.
                interop.InitialLogin();
                var initial = Assert.IsType<InitialLoginInteropResult>(results.Last());
                Assert.Equal(106, initial.ReturnCode);
                Assert.Equal((31, 106), (initial.ErrorGroup, initial.ErrorCode));

                // This is set before Login, which puts it in STUDENT_CPF.
                context.CurrentStudent.CPF = "12345678900";
                interop.Login();
                var login = Assert.IsType<LoginInteropResult>(results.Last());
                Assert.Equal(0, login.ReturnCode);
                Assert.Equal(LOGIN_CODES.LOGIN_CONTINUE, login.loginCodes);
                var loginRequest = SocratesServer.Requests.Last();
                Assert.Contains("<STUDENT_CPF>12345678900</STUDENT_CPF>", loginRequest);
                Assert.Contains("<AUTHENTICATION_TYPE>3</AUTHENTICATION_TYPE><SW_TYPE>1</SW_TYPE><PRODUCT_TYPE>ST</PRODUCT_TYPE>", loginRequest);

                // BeginExercise sends this variable as EXERCISE_ID.
                context.SetVariableValue("ExerciseID", "FreePractice");
                interop.BeginExercise();
                Assert.Equal(0, Assert.IsType<BeginExerciseInteropResult>(results.Last()).ReturnCode);
                Assert.Contains("<EXERCISE_ID>FreePractice</EXERCISE_ID>", SocratesServer.Requests.Last());
                // BeginExercise leaves the server's session id here, and EndExercise sends it
                // back.
                var sessionId = context.GetVariableValue<string>("SessionID");
                Assert.False(string.IsNullOrEmpty(sessionId));

                interop.EndExercise(null);
                Assert.Equal(0, Assert.IsType<EndResult>(results.Last()).ReturnCode);
                Assert.Contains("<SESSION_ID>" + sessionId + "</SESSION_ID>", SocratesServer.Requests.Last());

                // This is the same session ended twice. The second end is refused with return code
                // 1, group 31, code 1.
                interop.EndExercise(null);
                var endAgain = Assert.IsType<EndResult>(results.Last());
                Assert.Equal((1, 31, 1), (endAgain.ReturnCode, endAgain.ErrorGroup, endAgain.ErrorCode));

                interop.Logout();
                Assert.Equal(0, Assert.IsType<LogoutInteropResult>(results.Last()).ReturnCode);
                Assert.StartsWith("<LOGOUT_REQUEST", SocratesServer.Requests.Last());
                // Six calls give six results, so no result is raised twice.
                Assert.Equal(6, results.Count);
            }
        }

        [Fact]
        public void LoginThatTheServerRefusesIsALoginErrorOfGroup31()
        {
            using (var program = new RunningProgram())
            {
                var interop = program.Resolve<IInteropService>();
                var results = new List<IInterOpResult>();
                interop.OnInteropResult += results.Add;
                program.Resolve<ISimFleetService>().SynchronousValidateSystem();

                // No student named, none logged in: the server asks for a login (106).
                interop.Login();

                var login = Assert.IsType<LoginInteropResult>(Assert.Single(results));
                Assert.Equal(LOGIN_CODES.LOGIN_ERROR, login.loginCodes);
                Assert.Equal((106, 31, 106), (login.ReturnCode, login.ErrorGroup, login.ErrorCode));
                // A refused login sets no exercise.
                Assert.Null(program.Resolve<IContextService>().GetVariableValue<string>("ExerciseID"));
            }
        }
    }
}
