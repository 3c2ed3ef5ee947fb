/*
 * Registers this object's camera with the frame-rate service at HIGH priority once that service
 * reports ready.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class CameraToFrameRateSubscriber : MonoBehaviour
{
    [Inject]
    private IFrameRateService frameRateService;

    private bool framerate;

    [Inject]
    private void PrepareToSubscribe()
    {
        frameRateService.OnServiceReady += CheckIfCanSubscribe;
    }

    private void CheckIfCanSubscribe(IService service)
    {
        // Once a ready event carrying the frame-rate service's name arrives, the flag stays true,
        // so any later ready event subscribes the camera again.
        framerate = service.ServiceName == frameRateService.ServiceName || framerate;
        if (framerate)
        {
            DoSubscribe();
        }
    }

    private void DoSubscribe()
    {
        frameRateService.SubscribeCamera(GetComponent<Camera>(), TellaDor.Services.FrameRateService.Priority.HIGH, null);
    }

}
