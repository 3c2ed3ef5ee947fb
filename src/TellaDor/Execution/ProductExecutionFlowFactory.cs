/*
 * Factory exposing InstantiateExecutionFSM, whose constructor receives a DI container and
 * configuration through injection.
 */
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Execution
{
    public class ProductExecutionFlowFactory
    {
        public ProductExecutionFlowFactory(DiContainer _container, IConfiguration configuration)
        {
        }

        public void InstantiateExecutionFSM()
        {
        }
    }
}
