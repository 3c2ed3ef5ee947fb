using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// Input module of the event system for the simulator's controls (the Babel device and the other devices of
/// the input service): the menu actions move the selection of the HUD and submit the selected object.
/// AWSCameraConfigurator turns it off while the mouse and keyboard (StandaloneInputModule) drive its canvas.
/// </summary>
public class BabelInputModule : UIBehaviour
{
    [Inject]
    private IInputService inputService;

    private void Update()
    {
        var eventSystem = EventSystem.current;
        if (eventSystem == null || eventSystem.currentSelectedGameObject == null)
        {
            return;
        }

        var selected = eventSystem.currentSelectedGameObject;
        if (inputService.GetButtonDown(RewiredActions.Menu_Menu_Up))
        {
            Move(selected, MoveDirection.Up, eventSystem);
        }
        else if (inputService.GetButtonDown(RewiredActions.Menu_Menu_Down))
        {
            Move(selected, MoveDirection.Down, eventSystem);
        }
        else if (inputService.GetButtonDown(RewiredActions.Menu_Menu_Left))
        {
            Move(selected, MoveDirection.Left, eventSystem);
        }
        else if (inputService.GetButtonDown(RewiredActions.Menu_Menu_Right))
        {
            Move(selected, MoveDirection.Right, eventSystem);
        }
        else if (inputService.GetButtonDown(RewiredActions.Menu_Menu_Accept))
        {
            var eventData = new BaseEventData(eventSystem);
            foreach (var handler in selected.GetComponents<ISubmitHandler>())
            {
                if (IsActive(handler))
                {
                    handler.OnSubmit(eventData);
                }
            }
        }
    }

    private static void Move(GameObject selected, MoveDirection direction, EventSystem eventSystem)
    {
        var eventData = new AxisEventData(eventSystem) { moveDir = direction };
        foreach (var handler in selected.GetComponents<IMoveHandler>())
        {
            if (IsActive(handler))
            {
                handler.OnMove(eventData);
            }
        }
    }

    private static bool IsActive(IEventSystemHandler handler)
    {
        var behaviour = handler as Behaviour;
        return behaviour == null || behaviour.isActiveAndEnabled;
    }
}
