// Stand-in for Autohand.Hand (Auto Hand - VR Physics Interaction): src/ only imports the namespace
// (VehicleDynamics/VehicleInput.cs), so it holds just the hand component, with nothing of its own.
using UnityEngine;

namespace Autohand
{
    public class Hand : MonoBehaviour
    {
    }
}
