using UnityEngine;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// A place for one passenger (a seat, a standing place, a spot of a bus stop): its pose, where it is, and the
    /// passenger that has reserved it.
    /// </summary>
    public class Place : MonoBehaviour
    {
        public Pose Pose;
        public PassengerType Type;
        public bool HandUpAnimation;

        public IPassenger Owner { get; private set; }

        public bool IsFree
        {
            get { return Owner == null; }
        }

        public Vector3 Postion
        {
            get { return transform.position; }
        }

        public Quaternion Rotation
        {
            get { return transform.rotation; }
        }

        public void Reserve(IPassenger passenger)
        {
            Owner = passenger;
        }

        public void Release()
        {
            Owner = null;
        }
    }
}
