/*
 * Opens the shared keyboard when this scene icon is clicked, starting from the icon's position. In
 * Awake it resets the keyboard and hands over its own password and onSuccess, so the last
 * KeyboardButton to wake sets them.
 */
using CroquetAssets;
using UnityEngine;
using UnityEngine.EventSystems;

public class KeyboardButton : Touchable, IPointerClickHandler
{
  public string password;

  [Space(5)]
  public Vector2 iconOffset;
  public Vector3 keyboardScale;

  [Space(5)]
  public EventTrigger.TriggerEvent onSuccess = new EventTrigger.TriggerEvent();

  private Keyboard keyboard;

  private void Awake()
  {
    keyboard = Singleton<GameManager>.Inst.gui.gameGuiPanel.keyboard;

    keyboard.Reset();
    keyboard.password = password;
    keyboard.onSuccess = onSuccess;

    // Zero values count as unset and get the defaults (5, 0) and 0.165.
    if (iconOffset == Vector2.zero)
    {
      iconOffset = new Vector2(5, 0);
    }
    if (keyboardScale == Vector3.zero)
    {
      keyboardScale = new Vector3(0.165f, 0.165f, 1);
    }
  }

  public void OnPointerClick(PointerEventData eventData)
  {
    // The bounds centre in gameScene's space, shifted by iconOffset, is where Show starts its
    // move.
    var bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(Singleton<GameManager>.Inst.gui.gameScene.transform, transform);

    Vector2 fromPos = bounds.center;
    fromPos += iconOffset;

    keyboard.Show(this, fromPos, keyboardScale);
  }

}
