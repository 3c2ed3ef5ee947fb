/*
 * Keeps a two-level map from registry type to GUID to game object. GlobalInitialization empties
 * it, loads every RegistrableIdentity found in Resources when the configuration asks for it, logs
 * the total, hands the networked objects to the network service, and only then marks the service
 * ready and raises OnServiceReady. Every Add overload ends in Add(GameObject, RegistryType), which
 * stores the object under its GUID. Registers are created on first use by Register, so a lookup or
 * removal on a type not seen before makes an empty register instead of failing. Both injected
 * services must be set before GlobalInitialization runs.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.Registry
{
    /// <summary>
    /// Keeps, for each registry type, the registrable game objects by their GUID. At start it is fed with the
    /// registrable prefabs found in Resources (unless Debug_Feed_Registry is off); ApplyToNet registers the
    /// networked ones with the network service as spawnable objects.
    /// </summary>
    public class RegistryService : MonoBehaviour, IRegistryService
    {
        [Inject] private IConfiguration configuration;
        [Inject] private INetworkService networkService;

        private readonly string logTag = typeof(RegistryService).Name;
        /// <summary>
        /// Outer key is the registry type. The inner dictionaries are created on demand by
        /// Register, and ClearRegister drops all of them at once.
        /// </summary>
        private readonly Dictionary<RegistryType, Dictionary<string, GameObject>> registry =
            new Dictionary<RegistryType, Dictionary<string, GameObject>>();

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            // Clearing first makes a second initialization start from an empty registry instead of
            // merging with the earlier entries.
            ClearRegister();
            if (configuration.FeedRegistry)
            {
                AddRange(Resources.LoadAll<RegistrableIdentity>(string.Empty).ToList());
            }
            // Sums the entries of all registers, so an object kept in two registers is counted
            // twice.
            Debug.Log($"{logTag} {registry.Sum(r => r.Value.Count)} objects registered");
            // Runs before IsServiceReady is set, so OnServiceReady listeners find the networked
            // objects already registered as spawnable.
            ApplyToNet();

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public bool Add(GameObject identity)
        {
            var registrable = identity.GetComponent<RegistrableIdentity>();
            // False when the object has no RegistrableIdentity. Otherwise true if it was stored in
            // at least one of its types.
            return registrable != null && Add(registrable);
        }

        public bool Add(GameObject identity, RegistryType type)
        {
            var registrable = identity.GetComponent<RegistrableIdentity>();
            // Rejects three cases: no RegistrableIdentity component, a null or empty GUID, and
            // RegistryType.None.
            if (registrable == null || string.IsNullOrEmpty(registrable.GUID) || type == RegistryType.None)
            {
                return false;
            }
            // Adds the type to the identity's own list, so its Types keep matching the registers
            // it sits in. The check keeps the type from being listed twice.
            if (!registrable.IsRegistredOnType(type))
            {
                registrable.AddRegistryType(type);
            }
            // Indexer assignment overwrites, so a later object with the same GUID replaces the
            // earlier one in this register without any error.
            Register(type)[registrable.GUID] = identity;
            return true;
        }

        public bool Add(RegistrableIdentity identity)
        {
            var added = false;
            // ToList takes a snapshot, so the loop does not enumerate identity.Types while Add may
            // append to it. Distinct stops a repeated type from being stored twice.
            foreach (var type in identity.Types.Distinct().ToList())
            {
                // The |= runs Add for every type rather than stopping at the first result. An
                // identity with no types returns false.
                added |= Add(identity.gameObject, type);
            }
            return added;
        }

        public void AddRange(List<RegistrableIdentity> listToRegister)
        {
            foreach (var identity in listToRegister)
            {
                // Return values are ignored, so identities that fail Add are skipped without
                // notice.
                Add(identity);
            }
        }

        public void Remove(GameObject value, RegistryType type)
        {
            var registrable = value.GetComponent<RegistrableIdentity>();
            if (registrable != null)
            {
                Remove(registrable, type);
            }
        }

        public void Remove(RegistrableIdentity value, RegistryType type)
        {
            // Removes whatever object is stored under the GUID. A GUID that is not present changes
            // nothing.
            Register(type).Remove(value.GUID);
        }

        public GameObject GetGameObjectByGUID(string guid, RegistryType type)
        {
            GameObject registered;
            // Returns null for an unknown GUID. A null guid makes Dictionary.TryGetValue throw
            // ArgumentNullException.
            return Register(type).TryGetValue(guid, out registered) ? registered : null;
        }

        public void ClearRegister()
        {
            registry.Clear();
        }

        public void CleanNulls()
        {
            foreach (var register in registry.Values)
            {
                // The keys are copied to a list first, because removing from a dictionary while
                // enumerating it throws. Unity's == on objects also treats destroyed game objects
                // as null, so they are purged here too.
                foreach (var guid in register.Where(entry => entry.Value == null).Select(entry => entry.Key).ToList())
                {
                    register.Remove(guid);
                }
            }
        }

        public void ApplyToNet()
        {
            CleanNulls();
            // Distinct because one object can sit in several registers; each one is registered
            // with the network service once.
            foreach (var registered in registry.Values.SelectMany(register => register.Values).Distinct())
            {
                // Only objects carrying a NetworkIdentity are passed on; the others stay local.
                if (registered.GetComponent<NetworkIdentity>() != null)
                {
                    networkService.RegisterSpawnableObject(registered);
                }
            }
        }

        /// <summary>
        /// Returns the register for the type, first creating and storing an empty one if there is
        /// none.
        /// </summary>
        private Dictionary<string, GameObject> Register(RegistryType type)
        {
            Dictionary<string, GameObject> register;
            if (!registry.TryGetValue(type, out register))
            {
                register = new Dictionary<string, GameObject>();
                registry[type] = register;
            }
            return register;
        }
    }
}
