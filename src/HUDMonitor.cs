using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A monitor of the HUD: the canvas, on one screen position, from which the screens and popups shown on that
/// monitor hang. The monitors stand side by side in the UI root (m_localPosition); each can show the product logo.
/// </summary>
public class HUDMonitor : MonoBehaviour
{
    public Vector3 m_localPosition;

    public Image logo;

    public void Initialize(Vector3 localPosition)
    {
        m_localPosition = localPosition;
        transform.localPosition = localPosition;

        logo = new GameObject("Logo").AddComponent<Image>();
        logo.transform.SetParent(transform, false);
        logo.enabled = false;
    }

    public void setLogo(Sprite logoSprite)
    {
        logo.sprite = logoSprite;
        logo.enabled = logoSprite != null;
    }
}
