/*
 * Holds the text field that shows the distance to the next node, plus a Zenject factory for
 * spawning it.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using Zenject;

namespace RouteCreator
{
    public class DistanceToNextNodeCanvas : MonoBehaviour
    {
        public TextMeshProUGUI _distanceTextField;

        public class DistanceToNextNodeCanvasFactory : Factory<DistanceToNextNodeCanvas>
        {
        }
    }
}
