/*
 * Turns a UI drag into a direction for the player car. The drag's start point is recorded, each
 * drag frame sends the current point minus that start to GameManager, and the end of the drag is
 * reported too. Points are screen positions projected onto the plane of the RectTransform under
 * the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerEvent : MonoBehaviour,  IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Vector3 startPoint;
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        startPoint = PositionWithEventData(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        var endPoint = PositionWithEventData(eventData);
        var d = endPoint - startPoint;
        GameManager.Instance.RotatePlayerCar(d);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GameManager.Instance.RotateEndPlayerCar();
    }

    public Vector3 PositionWithEventData(PointerEventData eventData)
    {
        RectTransform trans = null;
        if (eventData.pointerEnter != null && (eventData.pointerEnter.transform as RectTransform) != null)
        {
            //canvas中第一个接收到此事件的接收者RectTransform
            trans = eventData.pointerEnter.transform as RectTransform;
        }
        else
        {
            // With no RectTransform under the pointer the point is zero, so the drag vector is
            // then measured from or to the origin.
            return Vector3.zero;
        }

        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(trans, eventData.position,
            eventData.pressEventCamera,
            out globalMousePos))
        {
        }
        return globalMousePos;
    }
}
