/*
 * Filters UI raycasts for this element. A false touchable is never hit; otherwise touchRegion's
 * rect decides when set, else with touchCollider the Collider2D decides at the projected world
 * point, else every point passes.
 */
using UnityEngine;
using UnityEngine.UI;
using CroquetAssets;

[RequireComponent(typeof(Image))]
public class Touchable : Element, ICanvasRaycastFilter
{
  public bool             touchCollider;
  public bool             touchable = true;

  [ContextMenuItem("SwapTouchAndClick", "SwapTouchAndClick")]
  public RectTransform    touchRegion;

  public void EnableTouch()
  {
    touchable = true;
  }

  public void DisableTouch()
  {
    touchable = false;
  }

  public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
  {
    if (touchable)
    {
      // touchRegion takes precedence over touchCollider.
      if (touchRegion)
      {
        return RectTransformUtility.RectangleContainsScreenPoint(touchRegion, sp, eventCamera);
      }
      else if (touchCollider)
      {
        Vector3 world = Vector3.zero;
        // A screen point that cannot be projected onto the element's plane counts as a miss.
        bool b = RectTransformUtility.ScreenPointToWorldPointInRectangle(GetComponent<RectTransform>(), sp, eventCamera, out world);
        if (b)
        {
          b = GetComponent<Collider2D>().OverlapPoint(world);
        }
        return b;
      }
      else
      {
        return true;
      }
    }
    else
    {
      return false;
    }
  }
}
