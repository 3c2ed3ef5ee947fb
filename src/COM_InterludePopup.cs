/*
 * Shows a localized message and appends a counter to it that rises by one each second until the
 * popup is closed. Show stores the UpdateTimer coroutine in updateTimerProc and sets the shared
 * isRunning flag. Close clears that flag and stops the same stored coroutine.
 */
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class COM_InterludePopup : SimplePopup
{
    private bool isRunning;
    System.Collections.IEnumerator updateTimerProc;

    public override void Show(IPopupData data)
    {
        Show(data, null);
    }

    public override void Show(IPopupData data, System.Func<string, bool> callback)
    {
        messageLabel.text = _localization.Get(data.title);
        // The localized base text is captured once here, so each tick rebuilds the label from it
        // instead of stacking counters. After three seconds it reads the text followed by " [3]".
        updateTimerProc = UpdateTimer(messageLabel.text);
        isRunning = true;
        StartCoroutine(updateTimerProc);

        // Any callback runs at once with an empty string, without waiting for user input.
        if (callback != null)
            callback(string.Empty);

        CheckFontsAccordingResolution();
    }

    System.Collections.IEnumerator UpdateTimer(string message)
    {
        int counter = 0;
        while (isRunning)
        {
            yield return new WaitForSeconds(1);
            counter++;
            messageLabel.text = string.Format("{0} [{1}]", message, counter);
        }
    }

    public override void Close()
    {
        isRunning = false;
        StopCoroutine(updateTimerProc);
    }
}
