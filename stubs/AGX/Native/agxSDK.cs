// Stand-in for AGX Dynamics' simulation API (agxSDK namespace of agxDotNet): agxSDK.Simulation, its
// MaterialManager, the ContactEventListener base class and MergeSplitHandler. There is no solver and no collision
// detection: the simulation keeps the listeners added to it, and the host or a test reports a contact with
// ReportImpact, ReportContact or ReportSeparation, which calls the listeners whose activation mask has that kind.
using System.Collections.Generic;

namespace agxSDK
{
    public class Simulation
    {
        private readonly MaterialManager materialManager = new MaterialManager();
        private readonly agx.DynamicsSystem dynamicsSystem = new agx.DynamicsSystem();
        private readonly agx.Solver solver = new agx.Solver();
        private readonly List<agx.ContactMaterial> contactMaterials = new List<agx.ContactMaterial>();
        private readonly List<ContactEventListener> listeners = new List<ContactEventListener>();

        public MaterialManager getMaterialManager()
        {
            return materialManager;
        }

        public agx.DynamicsSystem getDynamicsSystem()
        {
            return dynamicsSystem;
        }

        public agx.Solver getSolver()
        {
            return solver;
        }

        public bool add(agx.ContactMaterial contactMaterial)
        {
            if (contactMaterial == null || contactMaterials.Contains(contactMaterial))
            {
                return false;
            }
            contactMaterials.Add(contactMaterial);
            return true;
        }

        public bool add(ContactEventListener listener)
        {
            if (listener == null || listeners.Contains(listener))
            {
                return false;
            }
            listeners.Add(listener);
            return true;
        }

        public bool remove(ContactEventListener listener)
        {
            return listeners.Remove(listener);
        }

        // Host: a new contact between two geometries. The strongest policy a listener answered is returned.
        public ContactEventListener.KeepContactPolicy ReportImpact(double time, agxCollide.GeometryContact contact)
        {
            var policy = ContactEventListener.KeepContactPolicy.KEEP_CONTACT;
            foreach (var listener in Listening(ContactEventListener.ActivationMask.IMPACT))
            {
                var answer = listener.impact(time, contact);
                policy = answer > policy ? answer : policy;
            }
            return policy;
        }

        // Host: a contact that goes on. The strongest policy a listener answered is returned.
        public ContactEventListener.KeepContactPolicy ReportContact(double time, agxCollide.GeometryContact contact)
        {
            var policy = ContactEventListener.KeepContactPolicy.KEEP_CONTACT;
            foreach (var listener in Listening(ContactEventListener.ActivationMask.CONTACT))
            {
                var answer = listener.contact(time, contact);
                policy = answer > policy ? answer : policy;
            }
            return policy;
        }

        // Host: two geometries that were in contact have separated.
        public void ReportSeparation(double time, agxCollide.GeometryPair pair)
        {
            foreach (var listener in Listening(ContactEventListener.ActivationMask.SEPARATION))
            {
                listener.separation(time, pair);
            }
        }

        private List<ContactEventListener> Listening(ContactEventListener.ActivationMask kind)
        {
            return listeners.FindAll(l => (l.getActivationMask() & (int)kind) != 0);
        }
    }

    public class MaterialManager
    {
        private readonly Dictionary<(agx.Material, agx.Material), agx.ContactMaterial> contactMaterials =
            new Dictionary<(agx.Material, agx.Material), agx.ContactMaterial>();

        // The contact material of the two materials (in either order), made the first time it is asked for.
        public agx.ContactMaterial getOrCreateContactMaterial(agx.Material first, agx.Material second)
        {
            agx.ContactMaterial found;
            if (contactMaterials.TryGetValue((first, second), out found) || contactMaterials.TryGetValue((second, first), out found))
            {
                return found;
            }
            found = new agx.ContactMaterial(first, second);
            contactMaterials[(first, second)] = found;
            return found;
        }
    }

    public class ContactEventListener
    {
        public enum ActivationMask
        {
            IMPACT = 1,
            CONTACT = 2,
            SEPARATION = 4,
            ALL = IMPACT | CONTACT | SEPARATION,
            DEFAULT = ALL
        }

        public enum KeepContactPolicy
        {
            KEEP_CONTACT,
            REMOVE_CONTACT,
            REMOVE_CONTACT_IMMEDIATELY
        }

        private readonly int activationMask;

        public ContactEventListener(int mask = (int)ActivationMask.DEFAULT)
        {
            activationMask = mask;
        }

        public int getActivationMask()
        {
            return activationMask;
        }

        public virtual KeepContactPolicy impact(double time, agxCollide.GeometryContact geometryContact)
        {
            return KeepContactPolicy.KEEP_CONTACT;
        }

        public virtual KeepContactPolicy contact(double time, agxCollide.GeometryContact geometryContact)
        {
            return KeepContactPolicy.KEEP_CONTACT;
        }

        public virtual void separation(double time, agxCollide.GeometryPair geometryPair)
        {
        }
    }

    public static class MergeSplitHandler
    {
        // Splits a merged body; nothing is ever merged without a solver, so there is nothing to split (false).
        public static bool split(agx.RigidBody rigidBody)
        {
            return false;
        }
    }
}
