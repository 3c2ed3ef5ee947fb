/// <summary>
/// Virtual keys of the keyboard that the HUD listens to through the input service, by their Rewired action id:
/// the digit keys 0 to 9 (typed into the CPF digits).
/// </summary>
public enum TypeVirtualKey
{
    KEY_SDTUP_KEYBOARD_0 = RewiredActions.Menu_Num0,
    KEY_SDTUP_KEYBOARD_1 = RewiredActions.Menu_Num1,
    KEY_SDTUP_KEYBOARD_2 = RewiredActions.Menu_Num2,
    KEY_SDTUP_KEYBOARD_3 = RewiredActions.Menu_Num3,
    KEY_SDTUP_KEYBOARD_4 = RewiredActions.Menu_Num4,
    KEY_SDTUP_KEYBOARD_5 = RewiredActions.Menu_Num5,
    KEY_SDTUP_KEYBOARD_6 = RewiredActions.Menu_Num6,
    KEY_SDTUP_KEYBOARD_7 = RewiredActions.Menu_Num7,
    KEY_SDTUP_KEYBOARD_8 = RewiredActions.Menu_Num8,
    KEY_SDTUP_KEYBOARD_9 = RewiredActions.Menu_Num9
}
