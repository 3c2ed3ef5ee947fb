/*
 * Forwards instructor-panel breathalyzer and tiredness inputs to the camera service once it is
 * ready. Init checks readiness directly, or else waits for the service's ready event. Both paths
 * set the same flag, which IsReady and Tick read. Tick checks each message in turn, either setting
 * a level outright or stepping it: false means previous, true means next.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class UserBehaviorInput : BasicPIInputProxy
{
    [Inject]
    private IAWSCameraService _awsCameraService;

    private bool _isReady;

    protected override void Init()
    {
        if (_awsCameraService.IsServiceReady)
        {
            OnServiceReady();
        }
        else
        {
            // The handler is subscribed only while the service is not ready, since a service that
            // is already ready has nothing left to announce.
            _awsCameraService.OnServiceReady += OnCameraServiceReady;
        }
    }

    private void OnCameraServiceReady(IService service)
    {
        // Unsubscribing on the first call makes the handler run once, even if the event is raised
        // again.
        _awsCameraService.OnServiceReady -= OnCameraServiceReady;

        OnServiceReady();
    }

    private void OnServiceReady()
    {
        _isReady = true;
    }

    protected override bool IsReady()
    {
        return (_isReady);
    }

    protected override void Tick()
    {
        // Input arriving before the camera service is ready is not acted on.
        if (!_isReady)
        {
            return;
        }
        
        CheckInputAndDo(PIMessageId.PI_BREATHALYZERNONE, () => _awsCameraService.OnBreathalyerLevel(BreathalyzerLevel.NONE));
        CheckInputAndDo(PIMessageId.PI_BREATHALYZERLOW, () => _awsCameraService.OnBreathalyerLevel(BreathalyzerLevel.LOW));
        CheckInputAndDo(PIMessageId.PI_BREATHALYZERMEDIUM, () => _awsCameraService.OnBreathalyerLevel(BreathalyzerLevel.MEDIUM));
        CheckInputAndDo(PIMessageId.PI_BREATHALYZERHIGH, () => _awsCameraService.OnBreathalyerLevel(BreathalyzerLevel.HIGH));
        CheckInputAndDo(PIMessageId.PI_TIREDNESSNONE, () => _awsCameraService.OnTirednessLevel(TirednessLevel.NONE));
        CheckInputAndDo(PIMessageId.PI_TIREDNESSMEDIUM, () => _awsCameraService.OnTirednessLevel(TirednessLevel.MEDIUM));
        CheckInputAndDo(PIMessageId.PI_TIREDNESSHIGH, () => _awsCameraService.OnTirednessLevel(TirednessLevel.HIGH));
        
        CheckInputAndDo(PIMessageId.PI_TIREDNESSPREV, () => _awsCameraService.OnNextTirednessLevel(false));
        CheckInputAndDo(PIMessageId.PI_TIREDNESSNEXT, () => _awsCameraService.OnNextTirednessLevel(true));
        CheckInputAndDo(PIMessageId.PI_BREATHALYZERPREV, () => _awsCameraService.OnNextBreathalyerLevel(false));
        CheckInputAndDo(PIMessageId.PI_BREATHALYZERNEXT, () => _awsCameraService.OnNextBreathalyerLevel(true));
    }
}
