/*
 * One digit of a multi-digit entry widget that shows a value from 0 to 9. The value changes with
 * Up/Down navigation or with the number keys coming from the input service. Submitting on the
 * digit marked lastDigit hands control to the parent HCOM_CPFDigits. Key subscriptions exist only
 * while the digit is selected: OnSelect adds ten handlers, and OnDeselect and OnDisable remove
 * them. Init must be given the input service before the digit is selected or disabled, because
 * those handlers use it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TellaDor.HUD;
using TellaDor.Services;

public class HUD_E_CPFDigit : HWidget, ISubmitHandler, IMoveHandler, ISelectHandler, IDeselectHandler
{
    private IInputService inputService;

    public Text numberLabel;

    public GameObject arrowGroup;

    public GameObject okInformation;

    /// <summary>
    /// Only the digit with this flag set reacts to submit and shows the OK information.
    /// </summary>
    public bool lastDigit = false;

    [HideInInspector]
    public GameObject rightButton;

    private int m_number;

    public int number
    {
        get { return m_number; }
        set
        {
            // The setter keeps the value to one digit. For example, 10 becomes 0, and 14 becomes
            // 4.
            m_number = value % 10;
            numberLabel.text = m_number.ToString();
        }
    }

    /// <summary>
    /// When the service is not ready yet, Subscribe is queued on its ready event. Otherwise
    /// Subscribe is called at once with null.
    /// </summary>
    public void Init(IInputService input)
    {
        inputService = input;
        if (!inputService.IsServiceReady)
            inputService.OnServiceReady += Subscribe;
        else
            Subscribe(null);
    }

    /// <summary>
    /// A non-null service means Subscribe was called by the ready event, so it removes itself to
    /// run only once. The direct call with null skips that step. Nothing else happens here.
    /// </summary>
    void Subscribe(TellaDor.Services.IService service)
    {
        if (ObjectUtil.IsNotNull(service))
            inputService.OnServiceReady -= Subscribe;
    }

    /// <summary>
    /// There is one wrapper per key because each key code is subscribed separately. The event data
    /// is ignored.
    /// </summary>
    void SetDigit0(InputEventData inputEventData) { SetDigit(0); }
    void SetDigit1(InputEventData inputEventData) { SetDigit(1); }
    void SetDigit2(InputEventData inputEventData) { SetDigit(2); }
    void SetDigit3(InputEventData inputEventData) { SetDigit(3); }
    void SetDigit4(InputEventData inputEventData) { SetDigit(4); }
    void SetDigit5(InputEventData inputEventData) { SetDigit(5); }
    void SetDigit6(InputEventData inputEventData) { SetDigit(6); }
    void SetDigit7(InputEventData inputEventData) { SetDigit(7); }
    void SetDigit8(InputEventData inputEventData) { SetDigit(8); }
    void SetDigit9(InputEventData inputEventData) { SetDigit(9); }

    /// <summary>
    /// This widget takes no data. Its value comes only from input.
    /// </summary>
    public override void ApplyData(object data)
    {
    }

    public override void RefreshData(object data)
    {
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (lastDigit)
            (ParentComponent as HCOM_CPFDigits).HandleCPF();
    }

    public void OnMove(AxisEventData eventData)
    {
        // Moves are ignored while the component is disabled or the object is inactive. Directions
        // other than Up and Down change nothing here.
        if (enabled && HUDTools.GetActive(gameObject))
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Up:
                    {
                        // Up wraps from 9 to 0 through the modulo in the setter.
                        number++;
                        numberLabel.text = number.ToString();
                        break;
                    }
                case MoveDirection.Down:
                    {
                        // Adding 10 before subtracting keeps the value from going negative, so 0
                        // wraps to 9 and 5 becomes 4.
                        number = number + 10 - 1;
                        numberLabel.text = number.ToString();
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// While the digit is selected, pressing any number key from 0 to 9 sets it directly.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        inputService.SubscribeButtonPressed(SetDigit0, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_0);
        inputService.SubscribeButtonPressed(SetDigit1, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_1);
        inputService.SubscribeButtonPressed(SetDigit2, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_2);
        inputService.SubscribeButtonPressed(SetDigit3, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_3);
        inputService.SubscribeButtonPressed(SetDigit4, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_4);
        inputService.SubscribeButtonPressed(SetDigit5, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_5);
        inputService.SubscribeButtonPressed(SetDigit6, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_6);
        inputService.SubscribeButtonPressed(SetDigit7, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_7);
        inputService.SubscribeButtonPressed(SetDigit8, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_8);
        inputService.SubscribeButtonPressed(SetDigit9, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_9);

        arrowGroup.SetActive(true);

        // The OK information is shown through the CanvasGroup alpha rather than by deactivating
        // the object.
        if (lastDigit)
            okInformation.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// The unsubscribes must mirror OnSelect exactly, handler for key, or a stale handler would
    /// keep setting this digit.
    /// </summary>
    public void OnDeselect(BaseEventData eventData)
    {
        inputService.UnsubscribeButtonPressed(SetDigit0, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_0);
        inputService.UnsubscribeButtonPressed(SetDigit1, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_1);
        inputService.UnsubscribeButtonPressed(SetDigit2, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_2);
        inputService.UnsubscribeButtonPressed(SetDigit3, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_3);
        inputService.UnsubscribeButtonPressed(SetDigit4, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_4);
        inputService.UnsubscribeButtonPressed(SetDigit5, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_5);
        inputService.UnsubscribeButtonPressed(SetDigit6, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_6);
        inputService.UnsubscribeButtonPressed(SetDigit7, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_7);
        inputService.UnsubscribeButtonPressed(SetDigit8, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_8);
        inputService.UnsubscribeButtonPressed(SetDigit9, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_9);

        arrowGroup.SetActive(false);

        if (lastDigit)
            okInformation.GetComponent<CanvasGroup>().alpha = 0;
    }

    /// <summary>
    /// This removes the key handlers when the widget is disabled, whether or not OnDeselect ran
    /// first.
    /// </summary>
    void OnDisable()
    {
        inputService.UnsubscribeButtonPressed(SetDigit0, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_0);
        inputService.UnsubscribeButtonPressed(SetDigit1, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_1);
        inputService.UnsubscribeButtonPressed(SetDigit2, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_2);
        inputService.UnsubscribeButtonPressed(SetDigit3, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_3);
        inputService.UnsubscribeButtonPressed(SetDigit4, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_4);
        inputService.UnsubscribeButtonPressed(SetDigit5, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_5);
        inputService.UnsubscribeButtonPressed(SetDigit6, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_6);
        inputService.UnsubscribeButtonPressed(SetDigit7, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_7);
        inputService.UnsubscribeButtonPressed(SetDigit8, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_8);
        inputService.UnsubscribeButtonPressed(SetDigit9, (int)TypeVirtualKey.KEY_SDTUP_KEYBOARD_9);
    }

    /// <summary>
    /// Typing moves the selection to rightButton, so a sequence of key presses fills consecutive
    /// digits. Without rightButton, the selection stays on this digit.
    /// </summary>
    void SetDigit(int digit)
    {
        number = digit;
        if (ObjectUtil.IsNotNull(rightButton))
        {
            EventSystem.current.SetSelectedGameObject(rightButton);
        }
    }
}
