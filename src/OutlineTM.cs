using EPOOutline;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary> Outlines a TM editor item while the pointer is over it </summary>
public class OutlineTM : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Outlinable outlinable;

    public void OnPointerEnter(PointerEventData eventData)
    {
        outlinable.enabled = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        outlinable.enabled = false;
    }
}
