using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace RouteCreator
{
    /// <summary>
    /// Draws a free route in the TM scene editor; a left click on it inserts a node there (the route id is the 4th
    /// '_' field of the object's name).
    /// </summary>
    public class FreeRouteLineRenderer : MonoBehaviour, IPointerClickHandler
    {
        [InjectOptional]
        private TrainingManagerEditorFreeRouteManager _frManager;
        [SerializeField]
        public LineRenderer _unityEngineLineRender;
        [SerializeField]
        public MeshCollider _meshCollider;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            int routeId = int.Parse(gameObject.name.Split('_')[3]);

            _frManager.InsertNodeInPoint(_frManager.GetRouteFromRouteId(routeId), eventData.pointerPressRaycast.worldPosition);
        }

        public class FreeRouteLineRendererFactory : Factory<FreeRouteLineRenderer>
        {
        }
    }
}
