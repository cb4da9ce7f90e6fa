/*
 * Counts rubbing on this element. Each frame, a held mouse button while hovering, or each touch,
 * adds one to value when its position differs from the last checked one and lies inside the rect.
 * Reaching targetValue calls Action once. When targetEntity is set, counting needs that item to be
 * the inventory's active item. Percent reports progress from 0 to 1.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using CroquetAssets;

public class RubListenner : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

  [Tooltip("Optional")]
  public Entity         targetEntity;

  [Header("OnAction")]
  public bool           disableTouch;

  public float          targetValue = 1;

  [Header("DEBUG")]
  [SerializeField]
  private float         value;

  [SerializeField]
  private bool hover;

  /// <summary>
  /// One field for every pointer, so only movement between checks counts.
  /// </summary>
  private Vector2 prevPos;

  [Space(5)]
  public EventTrigger.TriggerEvent onAction = new EventTrigger.TriggerEvent();

  public float Percent
  {
    get
    {
      // value 2 with targetValue 4 gives 0.5.
      return Mathf.Clamp01(value / targetValue);
    }
  }

  private void Awake()
  {
  }

  private void Action()
  {
    if (disableTouch)
    {
      Touchable touchable = GetComponent<Touchable>();
      if (touchable != null)
      {
        touchable.touchable = false;
      }
    }
    onAction.Invoke(null);
  }

  private void Check(Vector2 screenPos)
  {
    if (screenPos != prevPos)
    {
      prevPos = screenPos;

      bool b = RectTransformUtility.RectangleContainsScreenPoint((RectTransform)transform, screenPos, Camera.main);
      // value stops at targetValue, so with targetValue 3 the third new in-rect position calls
      // Action, and no later one does.
      if (b && value < targetValue)
      {
        ++value;
        if (value >= targetValue)
        {
          Action();
        }
      }
    }
  }

  private void Update()
  {
    bool check = !targetEntity;
    if (!check && Singleton<GameManager>.Inst.Inventory.IsActiveItemEquals((InventoryItem)targetEntity))
    {
      check = true;
    }
    if (check)
    {
      if (Const.isDesktop)
      {
        if (hover && Input.GetKey(KeyCode.Mouse0))
        {
          Check(Input.mousePosition);
        }
      }
      else
      {
        foreach (var i in Input.touches)
        {
          Check(i.position);
        }
      }
    }
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    hover = true;
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    hover = false;
  }
}
