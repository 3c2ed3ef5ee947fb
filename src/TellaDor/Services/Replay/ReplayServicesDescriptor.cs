/*
 * Empty MonoBehaviour that can only serve as a marker component.
 */
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayServicesDescriptor : MonoBehaviour
    {
    }
}
