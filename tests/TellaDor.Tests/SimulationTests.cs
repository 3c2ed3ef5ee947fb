using System.Linq;
using HutongGames.PlayMaker;
using SMKsocratesCOMDLL;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    public class SimulationTests
    {
        // Started as its users start it, the product's FSM stops at the installation licence check's refusal, with its popup.
        [Fact]
        public void TheProgramStopsAtTheLicenceRefusal()
        {
            using (var program = new RunningProgram())
            {
                SocratesServer.Reset();
                var fsm = program.Resolve<ProductFsmFactory>().CreateSimulatorFsm().GetComponent<PlayMakerFSM>();

                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "CheckFailed", 60));
                UnityHost.Run(60);

                Assert.Equal("CheckFailed", fsm.ActiveStateName);
                Assert.Contains("TellaDor.PlayMaker.Actions.SystemCheckAction SystemCheck: Wrong installation", program.Log);
                var popup = Assert.IsType<PopUpData>(fsm.FsmVariables.GetFsmObject("gLoginError").Value);
                Assert.Contains("no licence", popup.message);
                Assert.Contains(program.Log, l => l.StartsWith("PseudoSimescarGUIService Popup [DefaultBlockPopupPrefab] ERROR: ") && l.Contains("no licence"));
                Assert.Empty(SocratesServer.Requests);
            }
        }
    }
}
