using System.Linq;
using TellaDor.Exceptions;
using TellaDor.HUD;
using Xunit;

namespace TellaDor.Tests
{
    // Error reporting: ErrorHandler.RaiseError resolves the error with ErrorResolver (error_codes.xml) and hands it to the product FSM.
    public class ErrorTests
    {
        [Fact]
        public void RaisedErrorReachesTheProductFsmWithItsDescriptorOrTheDefaultOne()
        {
            using (var program = new RunningProgram())
            {
                var fsm = program.Resolve<ProductFsmFactory>().CreateSimulatorFsm().GetComponent<PlayMakerFSM>();
                var errors = program.Resolve<IErrorHandler>();

                errors.RaiseError(43, 1, "Service [IFoo] is not bound");

                Assert.Contains(program.Log, l => l.StartsWith("PlayMakerFSM [STSimulatorFSM(Clone)] STSimulatorFSM: event gOnError"));
                var known = Assert.IsType<PopUpData>(fsm.FsmVariables.GetFsmObject("gLoginError").Value);
                Assert.Equal("Error", known.title);
                Assert.StartsWith("Código de error [43.1]", known.message);
                Assert.Contains("Service [IFoo] is not bound", known.message);
                Assert.Contains("a service of the global initialization list is not bound", known.message);
                Assert.Equal(0, known.buttons);

                errors.RaiseError(99, 7, "Something unexpected");

                Assert.Equal(2, program.Log.Count(l => l.Contains("STSimulatorFSM: event gOnError")));
                var unknown = Assert.IsType<PopUpData>(fsm.FsmVariables.GetFsmObject("gLoginError").Value);
                Assert.StartsWith("Código de error [99.7]", unknown.message);
                Assert.Contains("Error description not found in errors file", unknown.message);
                Assert.Contains("Something unexpected", unknown.message);
                Assert.Equal(1, unknown.buttons);
            }
        }
    }
}
