using TellaDor.Factories;
using TellaDor.Host;
using UnityEngine;
using Xunit;
using Zenject;

namespace TellaDor.Tests
{
    // The object factory (IPOFactory, POFactory): makes an object from its type name through the program's container.
    public class POFactoryTests
    {
        [Fact]
        public void AnObjectMadeByTypeNameGetsItsDependenciesFromTheContainer()
        {
            UnityHost.Reset();
            TellaDorHost.Start(TellaDorHost.FindDataFolder());
            Assert.True(UnityHost.RunUntil(() => ProjectContext.HasInstance, 10));
            var factory = ProjectContext.Instance.Container.Resolve<IPOFactory>();

            var fsmFactory = factory.Instantiate<ProductFsmFactory>("TellaDor.ProductFsmFactory");

            Assert.NotSame(ProjectContext.Instance.Container.Resolve<ProductFsmFactory>(), fsmFactory);
            Assert.Equal("STSimulatorFSM(Clone)", fsmFactory.CreateSimulatorFsm().name);
        }
    }
}
