/*
 * Moves this RectTransform with the pointer during a drag, optionally clamped by bounds, and
 * raises begin and end events. The dragging flag makes the handlers act only in begin, drag, end
 * order and ignores a second begin while dragging. Touchable is switched off for the drag and
 * restored afterwards.
 */
using UnityEngine.EventSystems;
using UnityEngine;

[RequireComponent(typeof(Touchable))]
public class DragObject : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool useDragThreshold;
    public Objects.Bounds bounds;

    [Space(5)]
    public EventTrigger.TriggerEvent onBeginDrag = new EventTrigger.TriggerEvent();

    public EventTrigger.TriggerEvent onEndDrag = new EventTrigger.TriggerEvent();

    protected RectTransform parentRectTransform;
    protected RectTransform rectTransform;
    protected Touchable touchable;
    protected bool backupTouchable;

    protected bool dragging;

    protected void Awake()
    {
        touchable = GetComponent<Touchable>();
        rectTransform = GetComponent<RectTransform>();
        parentRectTransform = GetComponentInParent<RectTransform>();
    }

    protected virtual void SetDraggedPosition(PointerEventData data)
    {
        Vector3 globalMousePos;
        // Projects the screen point onto the cached rect's plane with the press camera; if that
        // fails the position stays unchanged.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRectTransform, data.position, data.pressEventCamera, out globalMousePos))
        {   
            if (bounds)
                globalMousePos = bounds.ClampPos(globalMousePos, true);
            rectTransform.position = globalMousePos;
        }
    }

    #region IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler
    public virtual void OnInitializePotentialDrag(PointerEventData eventData)
    {
        if (dragging)
            return;
        
        // Without the threshold the drag begins on the first pointer movement.
        eventData.useDragThreshold = useDragThreshold;
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        if (dragging)
            return;
        
        // Remembered so OnEndDrag restores only a touch state that was on before the drag.
        backupTouchable = touchable.touchable;
        if (touchable.touchable)
            touchable.touchable = false;

        dragging = true;
        onBeginDrag.Invoke(null);
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (!dragging)
            return;
        
        SetDraggedPosition(eventData);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging)
            return;
        
        // Listeners run before dragging is cleared and touch restored, so they still see the
        // object untouchable.
        onEndDrag.Invoke(null);

        dragging = false;
        if (!touchable.touchable && backupTouchable)
            touchable.touchable = backupTouchable;
    }
    #endregion
    
    public void OnTransformParentChanged()
    {
        // Unity calls this after reparenting; the cached rect is looked up again.
        parentRectTransform = GetComponentInParent<RectTransform>();
    }
}
