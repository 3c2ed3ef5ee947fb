using System;
using System.Collections.Generic;
using TellaDor.Services.Registry;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{

    /// <summary>
    /// The registry service is the service used to full the net registers.
    /// Basically it found all registable elements and add to a listed dictionary the game object with his unique
    /// id in order to execute a unified spawn in the client.
    /// It notified a list of dictionary elements to the netwokr manager in order to execute a toMasterServer register
    /// </summary>
    /// <remarks>
    /// This service is a global service
    /// </remarks>
    public interface IRegistryService: IGlobalService {
        /// <summary>
        /// Add the specified identity.
        /// </summary>
        /// <param name="identity">Identity.</param>
        /// <remarks>The method will found the corresponding identity according to the game object name tag</remarks>
        bool Add(GameObject identity);

        /// <summary>
        /// Add the specified identity.
        /// </summary>
        /// <param name="identity">Identity.</param>
        /// <remarks>The method will add the correpsonging game object to the RegistryType specified.</remarks>
        bool Add(GameObject identity, RegistryType type);

        /// <summary>
        /// Add this specified identity.
        /// </summary>
        /// <param name="identity">Identity.</param>
        /// <remarks>The method on the RegistrableIdentity type will determine the type of registry where the game object will be added</remarks>
        bool Add(RegistrableIdentity identity);

        /// <summary>
        /// Batch form of Add(RegistrableIdentity). It returns void, so failures of individual items
        /// are not reported.
        /// </summary>
        void AddRange(List<RegistrableIdentity> listToRegister);

        /// <summary>
        /// Remove the specified value.
        /// This method remove a specific game object from the registry service
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="type">Type.</param>
        void Remove(GameObject value, RegistryType type);
        /// <summary>
        /// Unlike Add, removal always needs an explicit RegistryType.
        /// </summary>
        void Remove(RegistrableIdentity value, RegistryType type);

        /// <summary>
        /// Gets the game object by GUID.
        /// </summary>
        /// <returns>The game object by GUI.</returns>
        /// <param name="guid">Globally unique id.</param>
        GameObject GetGameObjectByGUID(string guid, RegistryType type);

        /// <summary>
        /// Clears the register.
        /// Use it when is needed
        /// </summary>	
		void ClearRegister();

		/// <summary>
		/// Separate from ClearRegister, so stale entries can be dropped without emptying the
		/// registry.
		/// </summary>
		void CleanNulls ();


        /// <summary>
        /// Hands the registered entries to the network side, as the interface summary describes.
        /// Call it after the Add calls it should include.
        /// </summary>
        void ApplyToNet();
    }
}
