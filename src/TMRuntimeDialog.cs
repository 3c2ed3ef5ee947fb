/*
 * Shows an information popup and a confirm/cancel dialog through two popup controllers, and
 * exposes the inspector's error and ok titles, colors and sprites for callers to pass to
 * ShowPopup. ShowDialog stores the two callbacks; the buttons, wired once in Awake, run Confirm or
 * Cancel, which take the stored callback, close both popups and only then invoke it.
 */
using System;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popups and confirmation dialogs of the Training Manager: an information popup (errors, validations) and a
/// dialog whose confirm and cancel buttons call back the caller's actions.
/// </summary>
public class TMRuntimeDialog : MonoBehaviour
{
    [SerializeField]
    private InfoPopupController popup;
    [SerializeField]
    private InfoPopupController dialog;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private Button cancelButton;

    [Header("Error")]
    [SerializeField]
    private string errorTitleText;
    [SerializeField]
    private Color errorColor;
    [SerializeField]
    private Sprite errorSprite;

    [Header("Ok")]
    [SerializeField]
    private string okTitleText;
    [SerializeField]
    private Color okColor;
    [SerializeField]
    private Sprite okSprite;

    /// <summary>
    /// Callbacks of the dialog on screen; a later ShowDialog replaces them, and Close clears them
    /// so a pressed button after closing runs nothing.
    /// </summary>
    private Action _onConfirm;
    private Action _onCancel;

    public string ErrorTitleText { get { return errorTitleText; } }
    public Color ErrorColor { get { return errorColor; } }
    public Sprite ErrorSprite { get { return errorSprite; } }
    public string OkTitleText { get { return okTitleText; } }
    public Color OkColor { get { return okColor; } }
    public Sprite OkSprite { get { return okSprite; } }

    private void Awake()
    {
        confirmButton.onClick.AddListener(Confirm);
        cancelButton.onClick.AddListener(Cancel);
    }

    public void ShowPopup(string title, string subtitle, string content = "", Color? titleColor = null, Sprite iconSprite = null)
    {
        popup.ShowPopup(title, subtitle, content, titleColor, iconSprite);
    }

    public void ShowDialog(string title, string subtitle, string content, Action onConfirm, Action onCancel)
    {
        _onConfirm = onConfirm;
        _onCancel = onCancel;
        dialog.ShowPopup(title, subtitle, content);
    }

    /// <summary>
    /// Closes both popups at once, so a dialog answer also dismisses any information popup.
    /// </summary>
    public void Close()
    {
        _onConfirm = null;
        _onCancel = null;
        dialog.ClosePopup();
        popup.ClosePopup();
    }

    private void Confirm()
    {
        // Copied before Close clears the field, so the callback can open a new dialog without its
        // fresh callbacks being wiped.
        Action onConfirm = _onConfirm;
        Close();
        if (onConfirm != null) onConfirm();
    }

    private void Cancel()
    {
        Action onCancel = _onCancel;
        Close();
        if (onCancel != null) onCancel();
    }
}
