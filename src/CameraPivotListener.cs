/*
 * Keeps a camera-id label in step with pivot changes reported by the camera service, for one
 * configured logic camera type. On an external pivot it shows the localized pivot id and its
 * panel; on other pivot types it clears the label and hides the panel.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CameraPivotListener : MonoBehaviour
{
    public LOGIC_CAMERAS LogicCameraType;

    public Text labelCameraId;
    public GameObject camNumberPanel;

    private IAWSCameraService _cameraService;
    private ILocalizationService _localizationService;

    [Inject]
    private void Resolve(IAWSCameraService cameraService, ILocalizationService localizationService)
    {
        _cameraService = cameraService;
        _localizationService = localizationService;
        // Subscribes at injection time; OnDestroy unsubscribes.
        _cameraService.OnCameraPivotChanged += HandleOnCameraPivotChanged;
    }

    private void HandleOnCameraPivotChanged(ILogicCamera logicCamera, TellaDor.Services.AWSCamera.Pivot pivot, TellaDor.Services.AWSCamera.PIVOT_TYPE type)
    {
        // A null pivot clears the label for any camera type and leaves the panel as it is.
        if (pivot == null)
        {
            labelCameraId.text = string.Empty;
        }
        else
        {
            // Events for other camera types are ignored.
            if (LogicCameraType == logicCamera.Setting.CameraType)
            {
                if (type == TellaDor.Services.AWSCamera.PIVOT_TYPE.EXTERNAL && pivot != null)
                {
                    // The pivot id is trimmed of whitespace before it is used as a localization
                    // key.
                    labelCameraId.text = _localizationService.Get(pivot.Id.Trim());
                    camNumberPanel.SetActive(true);
                }
                else
                {
                    labelCameraId.text = string.Empty;
                    camNumberPanel.SetActive(false);
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Guards against destruction before injection has set the service.
        if (ObjectUtil.IsNotNull(_cameraService))
        {
            _cameraService.OnCameraPivotChanged -= HandleOnCameraPivotChanged;
        }
    }
}
