using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TellaDor.Host;
using TellaDor.SimulatorModes;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The program's start, as the host runs it: project context, global services, starting scene, product FSM.
    public class StartTests
    {
        [Fact]
        public void StartInitializesEveryGlobalServiceInOrderThenStartsTheProductFsm()
        {
            var log = new List<string>();
            Application.LogCallback record = (condition, stackTrace, type) => log.Add(condition);
            // The host is reset so Start runs from scratch, and only then is the callback
            // attached, so the log holds this start's messages.
            UnityHost.Reset();
            Application.logMessageReceived += record;
            try
            {
                TellaDorHost.Start(TellaDorHost.FindDataFolder());

                Assert.True(UnityHost.RunUntil(() => log.Any(l => l.Contains(": event StartSimulator")), 600));
            }
            finally
            {
                // Detached in finally so other tests' messages never reach this list, even when
                // Start throws or the wait fails.
                Application.logMessageReceived -= record;
            }

            Assert.Equal(Mode.Simulation, JALTALORMonoInstaller.SimMode.Mode);
            Assert.Equal("ST", JALTALORMonoInstaller.Configuration.ProductModel.ProductKey);

            var order = ServicesInitializationList.GlobalInitializationOrder.Count;
            var steps = log
                .Select(l => Regex.Match(l, @"^GlobalOrchestratorFromList Initializing service \[.*\] \((\d+)/(\d+)\)$"))
                .Where(m => m.Success)
                .Select(m => int.Parse(m.Groups[1].Value))
                .ToList();
            // The captured numbers are each service's position in the list, so they must come in
            // ascending order.
            Assert.Equal(steps.OrderBy(s => s), steps);
            // Every service in the global order is either initialized (one numbered message) or
            // reported as already initialized, so the two counts add up to the list's length.
            Assert.Equal(order, steps.Count + log.Count(l => l.EndsWith("] already initialized")));
            Assert.DoesNotContain(log, l => l.Contains(" failed: "));
            Assert.Contains("GlobalOrchestratorFromList All global services initialized", log);
            Assert.Contains(log, l => l.StartsWith("Instantiating Simulator FSM [STSimulatorFSM]"));
        }
    }
}
