/*
 * Each frame, if the UI object currently selected is a direct child of the scroll rect's content,
 * this component moves the vertical scroll position so the object stays inside the visible area.
 * It then fades the up and down arrow images according to how far the content has scrolled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class HScrollToSelected : MonoBehaviour
{
    public float scrollSpeed = 10f;
    private ScrollRect m_ScrollRect;
    private RectTransform m_RectTransform;
    private RectTransform m_ContentRectTransform;
    private RectTransform m_SelectedRectTransform;
    public Image UpArrowContent;
    public Image DownArrowContent;

    void Awake()
    {
        m_ScrollRect = GetComponent<ScrollRect>();
        m_RectTransform = GetComponent<RectTransform>();
    }

    void OnEnable()
    {
        // The content is cached on enable. If it is reassigned, it is not picked up until the
        // component is re-enabled.
        m_ContentRectTransform = m_ScrollRect.content;
    }

    void Update()
    {
        UpdateScrollToSelected();
    }

    void UpdateScrollToSelected()
    {

        GameObject selectedOBJ = EventSystem.current.currentSelectedGameObject;

        if (selectedOBJ == null)
            return;

        if (selectedOBJ.transform.parent != m_ContentRectTransform.transform)
            return;

        m_SelectedRectTransform = selectedOBJ.GetComponent<RectTransform>();
        Vector3 distanceToCenter = m_RectTransform.localPosition - m_SelectedRectTransform.localPosition;

        // This is the scrollable distance. For example, content 1000 high in a viewport 400 high
        // gives 600.
        float realHeight = m_ContentRectTransform.rect.height - m_RectTransform.rect.height;

        float selectedPosY = m_ContentRectTransform.rect.height - distanceToCenter.y;

        // The normalized y value is converted to pixels of that distance. For example, 0.5 × 600 =
        // 300.
        float scrollPosY = m_ScrollRect.normalizedPosition.y * realHeight;

        // The visible band runs from scrollPosY to scrollPosY plus the viewport height, shrunk by
        // half an item at each end. With an item 100 high: the lower limit is 350 and the upper
        // limit is 300 − 50 + 400 = 650.
        float selectedLimitUp = scrollPosY - m_SelectedRectTransform.rect.height / 2f + m_RectTransform.rect.height;
        float selectedLimitDown = scrollPosY + m_SelectedRectTransform.rect.height / 2f;

        // If selectedPosY is 700, it overshoots by 50, so the target is 350/600 ≈ 0.583. Each
        // frame, Lerp moves the scroll position a fraction of scrollSpeed × deltaTime toward that
        // target and sets x to 0.
        if (selectedPosY > selectedLimitUp)
        {
            float distanceSelectedWithLimit = selectedPosY - selectedLimitUp;
            float finalPosY = (scrollPosY + distanceSelectedWithLimit) / realHeight;
            m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, finalPosY), scrollSpeed * Time.deltaTime);
        }
        else if (selectedPosY < selectedLimitDown)
        {
            float distanceSelectedWithLimit = selectedPosY - selectedLimitDown;
            float finalPosY = (scrollPosY + distanceSelectedWithLimit) / realHeight;
            m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, finalPosY), scrollSpeed * Time.deltaTime);
        }

        // Check if we have to lerp or not the arrows
        if (m_ContentRectTransform.anchoredPosition.y <= m_SelectedRectTransform.rect.height + (m_SelectedRectTransform.rect.height/2))
        {
            UpArrowContent.CrossFadeAlpha(0f, 0.4f, false);
            DownArrowContent.CrossFadeAlpha(1f, 0.4f, false);
        }
        else
        {
            UpArrowContent.CrossFadeAlpha(1f, 0.4f, false);
            if(m_ContentRectTransform.sizeDelta.y < m_ContentRectTransform.transform.localPosition.y + 220)
            {
                DownArrowContent.CrossFadeAlpha(0f, 0.4f, false);
            }
            else
            {
                DownArrowContent.CrossFadeAlpha(1f, 0.4f, false);
            }
        }
    }
}
