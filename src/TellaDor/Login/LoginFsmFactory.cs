/*
 * Builds the login state machine by instantiating the UserInstructorLoginFSM prefab from
 * Resources. The parameterless overload supplies product key and language from configuration, but
 * the prefab chosen does not depend on either argument.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Login
{
    [Obsolete]
    public class LoginFsmFactory : IExtendedLoggergerinFsmFactory
    {
        [SerializeField]
        Dictionary<string, string> loginPrefabsRegistry;

        protected IConfiguration configuration;
        protected DiContainer Container;

        public LoginFsmFactory(IConfiguration configuration, DiContainer container)
        {
            this.configuration = configuration;
            this.Container = container;
        }

        public GameObject CreateLoginFSM(string product, string country)
        {
            GameObject fsm = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UserInstructorLoginFSM"));
            // Injection runs right after instantiation, so the new object's components have their
            // dependencies before the caller receives the GameObject.
            Container.InjectGameObject(fsm);
            return fsm;
        }

        public GameObject CreateLoginFSM()
        {
            return CreateLoginFSM(configuration.ProductModel.ProductKey, configuration.Language);
        }
    }
}
