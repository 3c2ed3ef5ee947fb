using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TrainingManager
{
	/// <summary>
	/// Turns the mouse of the TM scene editor into points of the scene: a ray from the editor camera through the
	/// mouse position, against the layers asked for.
	/// </summary>
	public class TMInputToEntitiesManager : MonoBehaviour, IInitializable
	{
		[Inject]
		private IAWSCameraService _cameraService;

		private Camera _editorCamera;

		public void Initialize()
		{
			_cameraService.OnCameraCreated += HandleOnCameraCreated;
		}

		private void HandleOnCameraCreated()
		{
			_editorCamera = _cameraService.MainCamera.GetComponent<Camera>();
		}

		/// <summary> True when the ray from the mouse hits the layers of mask; worldPosition is then the point hit </summary>
		public bool RaycastFromMousePosition(ref Vector3 worldPosition, LayerMask mask)
		{
			if (ObjectUtil.IsNull(_editorCamera))
			{
				return false;
			}

			RaycastHit hit;
			if (Physics.Raycast(_editorCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, mask))
			{
				worldPosition = hit.point;
				return true;
			}
			return false;
		}

		private void OnDestroy()
		{
			_cameraService.OnCameraCreated -= HandleOnCameraCreated;
		}
	}
}
