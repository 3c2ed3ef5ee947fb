/*
 * Turns a left click on a rendered circuit line into a node insertion: the line id is read from
 * the GameObject name, and the click's raycast hit point is handed to the lines manager.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services.TrainingManager;
using UnityEngine.EventSystems;

namespace RouteCreator
{
    public class CircuitLineRenderer : MonoBehaviour, IPointerClickHandler
    {
        [InjectOptional]
        private TrainingManagerEditorCircuitLinesManager _clManager;
        [SerializeField]
        public LineRenderer _unityEngineLineRender;
        [SerializeField]
        public MeshCollider _meshCollider;

        public void OnPointerClick(PointerEventData eventData)
        {
            if(eventData.button != PointerEventData.InputButton.Left)
                return;

            // The fourth underscore-separated part of the name is parsed, so a name like "a_b_c_7"
            // gives line id 7.
            int lineMgrId = int.Parse(this.gameObject.name.Split('_')[3]);

            _clManager.InsertNodeInPoint(_clManager.GetLineFromLineId(lineMgrId), eventData.pointerPressRaycast.worldPosition);
        }

        public class CircuitLineRendererFactory : Factory<CircuitLineRenderer>
        {
           
        }
    }
}
