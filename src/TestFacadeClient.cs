/*
 * Test component: at injection it creates a driving camera from the first camera setting. Its
 * IMGUI buttons step through scene pivots and switch to smooth follow on the target.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class TestFacadeClient : MonoBehaviour
{
    private IAWSCameraService cameraService;
    private LogicCameraSetting[] camsettings;

    public GameObject target;

    /// <summary>
    /// Requires the bound service to be an AWSCameraService, since it is cast with "as", and at
    /// least one camera setting.
    /// </summary>
    [Inject]
    private void Resolve(IAWSCameraService fac, LogicCameraSetting[] camset, TellaDor.Configuration.IConfiguration configuration, TellaDor.IExerciseConfiguration exercise)
    {
        cameraService = fac;
        camsettings = camset;
        (cameraService as AWSCameraService).CreateDrivingCamera(camsettings[0], new CamParams(configuration, exercise));
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 128, 32), "Next Scene Camera"))
        {
            cameraService.NextPivot(TellaDor.Services.AWSCamera.PIVOT_TYPE.SCENE);
        }

        if (GUI.Button(new Rect(0, 35, 128, 32), "Smooth follow"))
        {
            // Passes null as the third argument of ChangeBehaviour.
            cameraService.ChangeBehaviour(CAMERA_BEHAVIOUR.SMOOTH_FOLLOW, target, null);
        }
    }
}
