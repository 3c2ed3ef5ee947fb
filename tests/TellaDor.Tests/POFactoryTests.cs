using TellaDor.Factories;
using Xunit;

namespace TellaDor.Tests
{
    // The object factory (IPOFactory, POFactory): makes an object from its type name through the program's container.
    public class POFactoryTests
    {
        [Fact]
        public void AnObjectMadeByTypeNameGetsItsDependenciesFromTheContainer()
        {
            using (var program = new RunningProgram(true))
            {
                var factory = program.Resolve<IPOFactory>();

                var fsmFactory = factory.Instantiate<ProductFsmFactory>("TellaDor.ProductFsmFactory");

                // Instantiate makes a new object rather than returning the container's instance.
                // CreateSimulatorFsm still builds the FSM clone from it.
                Assert.NotSame(program.Resolve<ProductFsmFactory>(), fsmFactory);
                Assert.Equal("STSimulatorFSM(Clone)", fsmFactory.CreateSimulatorFsm().name);
            }
        }
    }
}
