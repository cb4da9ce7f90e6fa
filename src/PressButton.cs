using UnityEngine;
using UnityEngine.EventSystems;
using CroquetAssets;

/// <summary>
/// Hold button: onDown and onUp also fire when a held pointer leaves and re-enters, and onPress
/// fires each frame while held over it. A release outside fires no second onUp.
/// </summary>
public class PressButton : Touchable, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{

  [Space(5)]
  public EventTrigger.TriggerEvent onDown = new EventTrigger.TriggerEvent();

  [Space(5)]
  public EventTrigger.TriggerEvent onUp = new EventTrigger.TriggerEvent();

  [Space(5)]
  public EventTrigger.TriggerEvent onPress = new EventTrigger.TriggerEvent();

  private bool pressed;
  private bool over;

  public void OnPointerDown(PointerEventData eventData)
  {
    if (!pressed)
    {
      pressed = true;
      over = true;
      onDown.Invoke(null);
    }
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    if (pressed)
    {
      pressed = false;
      if (over)
        onUp.Invoke(null);
    }
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    if (pressed && !over)
    {
      over = true;
      onDown.Invoke(null);
    }
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    if (pressed && over)
    {
      over = false;
      onUp.Invoke(null);
    }
  }

  public void Update()
  {
    if (pressed && over)
    {
      // Only persistent listeners are counted, so listeners added from code alone never get
      // onPress.
      if (onPress.GetPersistentEventCount() > 0)
      {
        onPress.Invoke(null);
      }
    }
  }

}
