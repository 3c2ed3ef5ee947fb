using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;
using Xunit;

namespace TellaDor.Tests
{
    // The registration and licence check: SimFleetService over the project's Cerberus and the refusing SMKCerberusSRA stand-in.
    public class RegistrationTests
    {
        [Fact]
        public void ValidationReportsTheRefusalOfEachCerberusCall()
        {
            using (var program = new RunningProgram())
            {
                var simFleet = program.Resolve<ISimFleetService>();
                var results = new Dictionary<string, WSResult>();
                // Each event overwrites its own key, so the keys show which calls reported at
                // least once, whatever their count.
                simFleet.OnHWIdResult += r => results["HWID"] = r;
                simFleet.OnSerialNumberResult += r => results["SerialNumber"] = r;
                simFleet.OnCheckSimResult += r => results["CheckSim"] = r;

                simFleet.SynchronousValidateSystem();

                // The sorted set makes the check independent of the order in which the three
                // results arrive.
                Assert.Equal(new[] { "CheckSim", "HWID", "SerialNumber" }, new SortedSet<string>(results.Keys));
                foreach (var result in results.Values)
                {
                    Assert.True(result.IsError());
                    Assert.Equal(2, result.GetReturnCode());
                    Assert.Contains("not registered", result.GetResultMessage());
                }
                var context = program.Resolve<IContextService>();
                // A refused validation stores no hardware id, serial number or AGX licence, and
                // never logs the validation's success.
                Assert.Equal(string.Empty, context.GetVariableValue<string>("Simulator_HWID"));
                Assert.Equal(string.Empty, context.GetVariableValue<string>("Simulator_Serial_Number"));
                Assert.Equal(string.Empty, simFleet.AGXLicense);
                Assert.DoesNotContain(program.Log, l => l.Contains("Operation ValidateAction successfull"));
            }
        }

        // The installation check of SystemCheckAction: SystemCheckWS over InitialChecker and the refusing SystemCheck library.
        [Fact]
        public void InstallationCheckReportsTheLicenceRefusal()
        {
            using (var program = new RunningProgram())
            {
                // Built directly over the program's configuration and error resolver rather than
                // resolved from the container.
                var systemCheck = new SystemCheckWS(program.Resolve<IConfiguration>(), program.Resolve<ErrorResolver>());

                var result = systemCheck.SynchronousExecution();

                Assert.Equal(2, result.GetReturnCode());
                Assert.Contains("no licence", result.GetResultMessage());
            }
        }
    }
}
