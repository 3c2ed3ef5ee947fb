// Stand-in for UnityEngine.Collision and ContactPoint (Unity engine): what OnCollision* messages receive.
// No solver sends them here: the host or a test builds one with the constructors marked below.
namespace UnityEngine
{
    public struct ContactPoint
    {
        // Not a Unity API: how the host or a test makes a contact.
        public ContactPoint(Vector3 point, Vector3 normal, float separation)
        {
            this.point = point;
            this.normal = normal;
            this.separation = separation;
        }

        public Vector3 point { get; }

        public Vector3 normal { get; }

        // The distance between the shapes at the contact, negative where they overlap.
        public float separation { get; }
    }

    public class Collision
    {
        private readonly ContactPoint[] contactsValue;

        // Not a Unity API: how the host or a test makes a collision with collider (the other one).
        public Collision(Collider collider, params ContactPoint[] contacts)
        {
            this.collider = collider;
            contactsValue = contacts;
        }

        public Collider collider { get; }

        // As in Unity: of the other collider's rigidbody if it has one, else of the collider.
        public GameObject gameObject
        {
            get
            {
                if (collider == null)
                {
                    return null;
                }
                var body = collider.attachedRigidbody;
                return body != null ? body.gameObject : collider.gameObject;
            }
        }

        public Transform transform
        {
            get
            {
                var owner = gameObject;
                return owner != null ? owner.transform : null;
            }
        }

        public ContactPoint[] contacts
        {
            get { return (ContactPoint[])contactsValue.Clone(); }
        }
    }
}
