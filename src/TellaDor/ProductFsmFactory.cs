/*
 * Creates, at most once per factory instance, the simulator and login FSM objects for the
 * configured product. It instantiates a prefab from Resources through the Zenject container, so
 * the prefab's components get their dependencies injected. The prefab name comes from the product
 * model and falls back to a configuration value when it is empty.
 */
using UnityEngine;
using Zenject;
using TellaDor.Configuration;

namespace TellaDor
{
    public class ProductFsmFactory
    {
        private DiContainer container;
        private IConfiguration configuration;
        private GameObject simulatorFsm;
        private GameObject loginFsm;

        public ProductFsmFactory(DiContainer container, IConfiguration configuration)
        {
            this.container = container;
            this.configuration = configuration;
        }

        public GameObject CreateSimulatorFsm()
        {
            // Unity's overloaded null check also treats a destroyed object as null, so a destroyed
            // cached instance is re-created on the next call.
            if (simulatorFsm == null)
            {
                string prefabName = configuration.ProductModel.ProductSimulatorFsmPrefabName;
                Debug.Log("Instantiating Simulator FSM [" + prefabName + "] for product [" + configuration.ProductModel.ProductKey + "]");
                if (string.IsNullOrEmpty(prefabName))
                {
                    Debug.LogWarning("Simulator FSM doesn't exists. Using default from Configuration");
                    // Falls back only when the product prefab name is null or empty; the default
                    // is read by key from the configuration.
                    prefabName = configuration.GetStrValue("Configuration_DefaultInitialFSM");
                }
                simulatorFsm = container.InstantiatePrefabResource(prefabName);
            }
            return simulatorFsm;
        }

        public GameObject CreateLoginFsm()
        {
            if (loginFsm == null)
            {
                string prefabName = configuration.ProductModel.ProductLoginFsmPrefabName;
                Debug.Log("Instantiating Simulator FSM [" + prefabName + "] for product [" + configuration.ProductModel.ProductKey + "_" + configuration.Country + "]");
                if (string.IsNullOrEmpty(prefabName))
                {
                    Debug.LogWarning("Login FSM doesn't exists. Using default from Configuration");
                    // Same fallback as the simulator FSM, using the Configuration_DefaultLoginFSM
                    // key.
                    prefabName = configuration.GetStrValue("Configuration_DefaultLoginFSM");
                }
                loginFsm = container.InstantiatePrefabResource(prefabName);
            }
            return loginFsm;
        }
    }
}
