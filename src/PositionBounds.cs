/*
 * Each frame, clamps this element's anchored position into the bounds rect, measured relative to
 * the bounds' anchored position; nothing happens while bounds is unset.
 */
using UnityEngine;
using CroquetAssets;

public class PositionBounds : Touchable
{
  public RectTransform bounds;

  public void SetBounds(RectTransform rectTransform)
  {
    bounds = rectTransform;
  }

  private void Update()
  {
    if (bounds)
    {
      Vector2 pos = rect.anchoredPosition;

      pos = pos - bounds.anchoredPosition;

      Rect r = bounds.rect;
      pos.x = Mathf.Clamp(pos.x, r.x, r.xMax);
      pos.y = Mathf.Clamp(pos.y, r.y, r.yMax);

      pos = pos + bounds.anchoredPosition;

      rect.anchoredPosition = pos;
    }
  }

}
