using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using Xunit;
using Zenject;

namespace TellaDor.Tests
{
    // The event hub (IEventHUB, EventHUB): type-keyed publish/subscribe with weak subscriptions, as the program binds it.
    public class EventHubTests
    {
        private class Receiver
        {
            public readonly List<string> Received;

            public Receiver(List<string> received)
            {
                Received = received;
            }

            public void OnMessage(string message)
            {
                Received.Add(message);
            }
        }

        private static IEventHUB StartAndResolveHub()
        {
            UnityHost.Reset();
            TellaDorHost.Start(TellaDorHost.FindDataFolder());
            Assert.True(UnityHost.RunUntil(() => ProjectContext.HasInstance, 10));
            return ProjectContext.Instance.Container.Resolve<IEventHUB>();
        }

        [Fact]
        public void APublishedMessageReachesTheSubscribersOfItsTypeUntilTheyUnsubscribe()
        {
            var hub = StartAndResolveHub();
            Assert.Same(hub, ProjectContext.Instance.Container.Resolve<IGUIService>().EventHUB);
            var receiver = new Receiver(new List<string>());
            var numbers = new List<int>();

            var subscription = hub.Subscribe<string>(receiver.OnMessage);
            hub.Subscribe<int>(numbers.Add);
            hub.Publish("first");
            hub.Publish(7);
            hub.UnSubscribe(subscription);
            hub.Publish("second");

            Assert.Equal(new[] { "first" }, receiver.Received);
            Assert.Equal(new[] { 7 }, numbers);
        }

        [Fact]
        public void ASubscriptionHoldsItsSubscriberWeaklyAndDisposingItUnsubscribes()
        {
            var hub = StartAndResolveHub();
            var collected = new List<string>();
            SubscribeReceiverThatIsDropped(hub, collected);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            var kept = new Receiver(new List<string>());
            var subscription = hub.Subscribe<string>(kept.OnMessage);

            hub.Publish("after collection");
            subscription.Dispose();
            hub.Publish("after dispose");

            Assert.Empty(collected);
            Assert.Equal(new[] { "after collection" }, kept.Received);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SubscribeReceiverThatIsDropped(IEventHUB hub, List<string> received)
        {
            hub.Subscribe<string>(new Receiver(received).OnMessage);
        }
    }
}
