/*
 * Holds the editor's colour palette as two parallel sets of fixed colours, and each public
 * property chooses between them by calling Application.HasProLicense() on every read. The plain
 * fields are returned when that call is false and the pro-prefixed fields when it is true. Only
 * the table header, button and modifier panel colours differ between the two sets; the other six
 * pairs hold identical values, so for them the license check does not change the result.
 */
using UnityEngine;

public class ColorsTools
{
    /// <summary>
    /// Colours returned when Application.HasProLicense() is false; RGB components are in the 0 to 1
    /// range with alpha left at 1.
    /// </summary>
    public static readonly Color greyHeaderColor = new Color(0.2f, 0.2f, 0.2f);
    public static readonly Color greyHeaderTableColor = new Color(0.61f, 0.61f, 0.61f);
    public static readonly Color redColor = new Color(0.73f, 0.43f, 0.43f);
    public static readonly Color yellowColor = new Color(0.72f, 0.7f, 0.5f);
    public static readonly Color greenColor = new Color(0.53f, 0.6f, 0.52f);
    public static readonly Color buttonColor = new Color(0.79f, 0.79f, 0.79f);
    public static readonly Color modifierPanel = new Color(0.8f, 0.8f, 0.8f);
    public static readonly Color selectedDaytime = new Color(0.57f, 0.56f, 0.36f);
    public static readonly Color unselectedDaytime = new Color(0.4f, 0.4f, 0.4f);

    /// <summary>
    /// Colours returned when Application.HasProLicense() is true; for example ModifierPanel becomes
    /// 0.35 grey here instead of 0.8 grey in the other set.
    /// </summary>
    public static readonly Color proGreyHeaderColor = new Color(0.2f, 0.2f, 0.2f);
    public static readonly Color proGreyHeaderTableColor = new Color(0.41f, 0.41f, 0.41f);
    public static readonly Color proRedColor = new Color(0.73f, 0.43f, 0.43f);
    public static readonly Color proYellowColor = new Color(0.72f, 0.7f, 0.5f);
    public static readonly Color proGreenColor = new Color(0.53f, 0.6f, 0.52f);
    public static readonly Color proButtonColor = new Color(0.69f, 0.69f, 0.69f);
    public static readonly Color proModifierPanel = new Color(0.35f, 0.35f, 0.35f);
    public static readonly Color proSelectedDaytime = new Color(0.57f, 0.56f, 0.36f);
    public static readonly Color proUnselectedDaytime = new Color(0.4f, 0.4f, 0.4f);


    /// <summary>
    /// Each getter below repeats the same check on every access rather than caching it, so the
    /// colour follows whatever the license call reports at that moment.
    /// </summary>
    public static Color GreyHeaderColor
    {
        get{ return !Application.HasProLicense() ? greyHeaderColor : proGreyHeaderColor; }
    }

    public static Color GreyHeaderTableColor
    {
        get{ return !Application.HasProLicense() ? greyHeaderTableColor : proGreyHeaderTableColor; }
    }

    public static Color RedColor
    {
        get{ return !Application.HasProLicense() ? redColor : proRedColor; }
    }

    public static Color YellowColor
    {
        get{ return !Application.HasProLicense() ? yellowColor : proYellowColor; }
    }

    public static Color GreenColor
    {
        get{ return !Application.HasProLicense() ? greenColor : proGreenColor; }
    }
    
    public static Color ButtonColor
    {
        get{ return !Application.HasProLicense() ? buttonColor : proButtonColor; }
    }
    
    public static Color ModifierPanel
    {
        get{ return !Application.HasProLicense() ? modifierPanel : proModifierPanel; }
    }
    
    public static Color SelectedDaytime
    {
        get { return !Application.HasProLicense() ? selectedDaytime : proSelectedDaytime; }
    }
    
    public static Color UnselectedDaytime
    {
        get { return !Application.HasProLicense() ? unselectedDaytime : proUnselectedDaytime; }
    }
    
    
    
}
