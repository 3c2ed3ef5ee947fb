/*
 * Marker component for the line edit canvas, spawned through its nested Zenject factory.
 */
using UnityEngine;
using Zenject;

namespace RouteCreator
{
    public class EditCircuitLinesCanvas : MonoBehaviour
    {
        public class EditCircuitLinesCanvasFactory : Factory<EditCircuitLinesCanvas>
        {
        }
    }
}
