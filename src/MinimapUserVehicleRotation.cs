/*
 * With Left Shift held, a pointer press on this object asks the minimap relocation component to
 * respawn the user vehicle at Target's position, turned 180 degrees about Y, after the same
 * confirmation popup; e.g. a yaw of 30 becomes 210.
 */
using Rewired;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class MinimapUserVehicleRotation : MonoBehaviour
{
    public EventTrigger trigger;

    public Transform Target;
    
    [Inject]
    IMiniMapService _miniMapService;
	
    void Start ()
    {
        // Start replaces the public trigger with this object's EventTrigger and adds the
        // PointerDown entry to it.
        trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);
    }

    public void OnPointerDownDelegate(PointerEventData data)
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            var rotation = Target.rotation.eulerAngles;
            rotation = new Vector3(rotation.x, rotation.y+180, rotation.z);
            _miniMapService.MinimapUserVehicleRelocation.RequestRelocateVehicle(Target.position, Quaternion.Euler(rotation), "Locution_2058");
        }
    }
}
