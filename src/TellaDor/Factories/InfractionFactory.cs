/*
 * Builds Infractions objects: each Create call instantiates the injected prefab through a new
 * subcontainer of the injected container, passes the new object's transform and the name "Events"
 * to TransformUtils.AddTransformTo, and returns its Infractions component.
 */
using ModestTree;
using UnityEngine;
using TellaDor.Agents;
using TellaDor.Entities;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using Zenject;

namespace TellaDor.Factories
{
    /// <summary>
    /// Factory para construção da classe de infração
    /// </summary>
    public class InfractionFactory : IFactory<Infractions> {

        private readonly DiContainer _container;
        private readonly Infractions _infractionsPrefab;

        public InfractionFactory(DiContainer container,[Inject(Id = "infractions")] Infractions infractionsPrefab) {
            _container = container;
            _infractionsPrefab = infractionsPrefab;
        }

        /// <summary>
        /// Cria o objeto de infrações
        /// </summary>
        Infractions IFactory<Infractions>.Create() {
            
            GameObject go = _container.CreateSubContainer().InstantiatePrefab(_infractionsPrefab);
            TransformUtils.AddTransformTo(go.transform, "Events");
            // Initialize is not called on the returned component, so its list of enabled
            // infractions stays null until the caller calls it.
            return go.GetComponent<Infractions>();
        }
    }
}
