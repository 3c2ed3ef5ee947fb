/*
 * Puts the latest bundle version into a text label. This happens at once if the injected bundle
 * service is ready. Otherwise it happens on the first version-result event, after which the
 * handler unsubscribes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;

public class HSimBundleVersionLabel : MonoBehaviour
{
    public Text Label;

    [Inject]
    protected void Initialize()
    {
        if (bundleservice.IsServiceReady)
        {
            Label.text = bundleservice.ReadLatestVersion();
        }
        else
        {
            bundleservice.OnBundleVersionResult += HandleLabelversion;
        }
    }

    void HandleLabelversion(string result)
    {
        Label.text = result;
        bundleservice.OnBundleVersionResult -= HandleLabelversion;
    }

    /// <summary>
    /// Zenject fills injected fields before calling [Inject] methods, so this field is set by the
    /// time Initialize reads it.
    /// </summary>
    [Inject]
    private IBundleService bundleservice;
}
