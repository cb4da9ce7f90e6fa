/*
 * Turns the object about Z to follow the pointer while it is dragged. The angle between pointer
 * and object at drag start is kept, so the object turns with the pointer instead of snapping to
 * face it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RotateDragObject : DragObject
{

  private float beginDragRotation;

  public override void OnBeginDrag(PointerEventData eventData)
  {
    base.OnBeginDrag(eventData);

    Vector3 world;
    if (RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRectTransform, eventData.position, eventData.pressEventCamera, out world))
    {
      world -= transform.position;
      // LookRotation with up pointing at the pointer gives the pointer's angle about Z;
      // subtracting the current angle keeps the offset. Pointer at 90° and object at 30° give 60,
      // so a later pointer at 120° sets the object to 60°.
      beginDragRotation = Quaternion.LookRotation(Vector3.forward, world).eulerAngles.z;
      beginDragRotation -= transform.localRotation.eulerAngles.z;
    }
  }

  public override void OnDrag(PointerEventData eventData)
  {
    Vector3 world;
    if (RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRectTransform, eventData.position, eventData.pressEventCamera, out world))
    {
      world -= transform.position;
      Quaternion q = Quaternion.LookRotation(Vector3.forward, world);
      Vector3 v = q.eulerAngles;
      v.z -= beginDragRotation;
      q.eulerAngles = v;
      transform.localRotation = q;
    }
  }
}
