using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SMKsocratesCOMDLL;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The event hub (IEventHUB, EventHUB, which the GUI service exposes): type-keyed publish/subscribe with weak
    // subscriptions, as the program binds it and its FSMs publish on it.
    public class EventHubTests
    {
        private class Receiver
        {
            public readonly List<ScriptableObject> Received;

            public Receiver(List<ScriptableObject> received)
            {
                Received = received;
            }

            public void OnMessage(ScriptableObject message)
            {
                Received.Add(message);
            }
        }

        // Behind the checks, the training server has scheduled an exercise for the student: at the login the product's
        // FSM confirms it, and its confirmation state publishes the screen data (as a ScriptableObject) on the hub. The
        // subscribers of that type get it; not one whose subscription was disposed, one whose owner is gone (collected)
        // or one of the data's own type; a subscriber of another type gets only what is published as its type.
        [Fact]
        public void BehindTheChecksTheConfirmationReachesTheLivingSubscribersOfItsType()
        {
            using (var program = new RunningProgram(true))
            {
                var hub = program.Resolve<IGUIService>().EventHUB;
                Assert.Same(program.Resolve<IEventHUB>(), hub);
                // kept is read at the end, which keeps its receiver alive through the collection.
                var kept = new Receiver(new List<ScriptableObject>());
                hub.Subscribe<ScriptableObject>(kept.OnMessage);
                var disposed = new Receiver(new List<ScriptableObject>());
                // Disposed at once, this subscription must deliver nothing.
                hub.Subscribe<ScriptableObject>(disposed.OnMessage).Dispose();
                var collected = new List<ScriptableObject>();
                SubscribeReceiverThatIsDropped(hub, collected);
                // The dropped receiver is reachable only through the hub's weak subscription, so
                // the collection removes it before anything is published.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                // The confirmation is published as a ScriptableObject, so a subscriber of its own
                // concrete type gets nothing: delivery goes by the published type.
                var ofItsType = new List<HUDExerciseConfirmScreenData>();
                hub.Subscribe<HUDExerciseConfirmScreenData>(ofItsType.Add);
                var texts = new List<string>();
                hub.Subscribe<string>(texts.Add);

                // DAYTIME 19 reaches the screen data as DUSK.
                SocratesServer.Exercises["S1"] = new Dictionary<string, string> { { "SCENARIO", "1" }, { "DAYTIME", "19" }, { "VEHICLE_TYPE", "RIGID_TRUCK" } };
                SocratesServer.Schedules["12345678901"] = "S1";
                var fsm = program.ProductFsm;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                program.EnterCpf();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
                // A string publish reaches only the string subscriber.
                hub.Publish("after the confirmation");

                var confirmation = Assert.IsType<HUDExerciseConfirmScreenData>(Assert.Single(kept.Received));
                Assert.Equal("DUSK", confirmation.Params["DAYTIME"]);
                Assert.Empty(disposed.Received);
                Assert.Empty(collected);
                Assert.Empty(ofItsType);
                Assert.Equal(new[] { "after the confirmation" }, texts);
            }
        }

        /// <summary>
        /// Not inlined, so no local in the test's own frame ever holds the Receiver, and it can be
        /// collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SubscribeReceiverThatIsDropped(IEventHUB hub, List<ScriptableObject> received)
        {
            hub.Subscribe<ScriptableObject>(new Receiver(received).OnMessage);
        }
    }
}
