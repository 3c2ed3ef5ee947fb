/*
 * Places a calibrated cockpit piece at its stored local position and rotation once VR is
 * available. After Zenject injection, if the global VR service reports VR, it applies the values
 * at once when the scene VR service is ready, or subscribes to that service's ready event and
 * applies them then. A lookup equal to the sentinel vector is skipped, which leaves that part of
 * the transform as authored.
 */
using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

public class CalibrableObject : MonoBehaviour
{
    public enum CalibrablePiece
    {
        Wheel,
        Handlers,
        Throne,
        ParkingBrake,
        Seat
    }

    public CalibrablePiece piece;

    [Header("Locked degrees of freedom")]
    public bool LockTranslateX;
    public bool LockTranslateY;
    public bool LockTranslateZ;
    public bool LockRotateX;
    public bool LockRotateY;
    public bool LockRotateZ;

    private IGlobalVRService globalVrService;
    private ISceneVRService vrService;
    /// <summary>
    /// Sentinel compared against both the position and the Euler rotation lookups; a match leaves
    /// that part of the transform unchanged.
    /// </summary>
    private static readonly Vector3 INVALID_POSITION = new Vector3(5000, 5000, 5000);

    [Inject]
    void OnInject(ISceneVRService vrService, IGlobalVRService globalVrService)
    {
        this.vrService = vrService;
        this.globalVrService = globalVrService;
       
        if (this.globalVrService.IsVR())
        {
            if(vrService.IsServiceReady)
            {
                OnVrReady(null);
            }
            else
            {
                vrService.OnServiceReady += OnVrReady;
            }
        }
    }

    private void OnVrReady(IService service)
    {
        // A null argument means the direct call from OnInject, where no handler was subscribed; a
        // real service means the event fired, so the handler unsubscribes itself and runs only
        // once.
        if(!(service is null))
        {
            vrService.OnServiceReady -= OnVrReady;
        }

        Vector3 position = globalVrService.GetCalibratedPosition(piece);
        if (position != INVALID_POSITION)
        {
            transform.localPosition = position;
        }

        Vector3 rotation = globalVrService.GetCalibratedRotation(piece);
        if (rotation != INVALID_POSITION)
        {            
            transform.localRotation = Quaternion.Euler(rotation);
        }
    }

    public void ApplyValue(Vector3 position)
    {
        transform.localPosition = position;
    }
}
