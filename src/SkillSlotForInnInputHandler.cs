/*
 * Receives pointer events for an inn skill slot. Only pointer release acts, logging a message when
 * UICamera.Raycast finds nothing at the mouse.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class SkillSlotForInnInputHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    void Awake()
    {
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
    }
    public void OnPointerExit(PointerEventData eventData)
    {
    }
    public void OnPointerDown(PointerEventData eventData)
    {
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!UICamera.Raycast(Input.mousePosition))
        {
            Debug.Log("사용 안하면 지워야 함");
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
