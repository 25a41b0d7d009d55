/*
 * Forwards the pointer down, up and drag events that the scene sprite receives to its paired list
 * entry, so the placed object and its UI item go through the same handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(SpriteRenderer))]
public class PlacableItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
    private UIPlacableItem uiItem;

    public void Setup(UIPlacableItem uiItem)
    {
        this.uiItem = uiItem;
    }

    public void OnDrag(PointerEventData eventData)
    {
        ExecuteEvents.dragHandler(uiItem, eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ExecuteEvents.pointerUpHandler(uiItem, eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ExecuteEvents.pointerDownHandler(uiItem, eventData);
    }

}
