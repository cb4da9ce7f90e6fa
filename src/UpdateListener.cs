/*
 * Invokes onUpdate each frame, but only when it has persistent listeners from the Inspector;
 * listeners added at runtime do not count.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UpdateListener : MonoBehaviour
{

  [Space(5)]
  public EventTrigger.TriggerEvent onUpdate = new EventTrigger.TriggerEvent();

  private void Update()
  {
    if (onUpdate.GetPersistentEventCount() > 0)
    {
      onUpdate.Invoke(null);
    }
  }

}
