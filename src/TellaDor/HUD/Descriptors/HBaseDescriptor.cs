/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace TellaDor.HUD.Descriptors
{
    public class HBaseDescriptor : MonoBehaviour
    {
        
    }

}
