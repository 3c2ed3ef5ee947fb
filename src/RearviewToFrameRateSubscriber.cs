/*
 * Registers a rearview camera with the frame-rate service once both the rearview and frame-rate
 * services have reported ready. Readiness events from either service set sticky flags. When both
 * flags are set, Subscribe finds the parent RearviewDescriptor and waits for it to be ready if
 * needed. ApplyRearview then looks up the descriptor's configuration id among the rearview
 * configurations and subscribes this camera with that configuration's render priority and
 * renderer.
 */
using TellaDor.Services;
using UnityEngine;

public class RearviewToFrameRateSubscriber : MonoBehaviour {
    [Zenject.Inject]
    private IRearviewService rearviewService;
    [Zenject.Inject]
    private IFrameRateService frameRateService;
    
    private bool rearview;
    private bool framerate;
    
    private RearviewDescriptor rwDescriptor;

    /// <summary>
    /// Zenject calls this inject method after the fields above have been filled, so both services
    /// are available when the handlers are attached.
    /// </summary>
    [Zenject.Inject]
    void PrepareToSubscribe() {
        rearviewService.OnServiceReady += CheckIfCanSubscribe;
        frameRateService.OnServiceReady += CheckIfCanSubscribe;
    }

    private void CheckIfCanSubscribe(IService service) {
        // Each flag stays true once set, so the two services can become ready in either order:
        // rearview first sets rearview, and the later frame-rate event then sets framerate and
        // triggers Subscribe.
        rearview = service.ServiceName == rearviewService.ServiceName || rearview;
        framerate = service.ServiceName == frameRateService.ServiceName || framerate;
        if (rearview && framerate) {
            Subscribe();
        }
    }

    private void Subscribe() {
        rwDescriptor = GetComponentInParent<RearviewDescriptor>();
        if (ObjectUtil.IsNull (rwDescriptor)) {
            Debug.Log(this.gameObject.name + " checking " + transform.parent.gameObject.name + " and rwDescriptor is null!!!");
            return;
        }

        // Descriptors marked as culling rearviews are never registered with the frame-rate
        // service.
        if (rwDescriptor.IsCullingRearview) {
            return;
        }

        // The handler is attached before IsReady is checked, so readiness that arrives between the
        // two is not missed. ApplyRearview detaches itself on either path.
        rwDescriptor.OnReady += ApplyRearview;
        if (rwDescriptor.IsReady) {
            ApplyRearview ();
        }
    }

    private void ApplyRearview() {
        rwDescriptor.OnReady -= ApplyRearview;
        string config = rwDescriptor.IdConfig;
        var configurations = rearviewService.GetConfigurations ().SetsRearviews;
        // Only the first configuration whose id matches is used. If none matches, the camera is
        // not subscribed at all.
        foreach (var item in configurations) {
            if (item.ConfigurationId == config) {
                frameRateService.SubscribeCamera (GetComponent<Camera> (), item.RenderPriority, rwDescriptor.rearviewRenderer);
                break;
            }
        }
        
    }
    
    void OnEnable () {
        bool canRenderRear = gameObject.GetComponent<Camera> ().enabled;
    }   
}
