/*
 * Copies the panel's anchored position and scale into public fields at start, then writes them
 * back to the RectTransform every frame. Editing the fields therefore moves and scales the panel
 * live. The field named width holds the x position and height holds the y position.
 */
using UnityEngine;

public class PanelCalibrator : MonoBehaviour
{
    public float height;
    public float width;
    public float scaleX;
    public float scaleY;

    private RectTransform panel;

    void Start()
    {
        panel = GetComponent<RectTransform>();
        // Without a RectTransform the component disables itself, so Update never runs with a null
        // panel.
        if (!panel)
        {
            this.enabled = false;
            return;
        }

        width = panel.anchoredPosition.x;
        height = panel.anchoredPosition.y;

        scaleY = panel.transform.localScale.y;
        scaleX = panel.transform.localScale.x;
    }

    void Update()
    {
        panel.anchoredPosition = new Vector2(width, height);
        // Z scale is always reset to 1.
        panel.transform.localScale = new Vector3(scaleX, scaleY, 1f);
    }
}
