// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI): the canvas component that finds the graphics
// under the pointer; with no rendering there is nothing to hit, so it is a component only.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
