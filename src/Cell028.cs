/*
 * Each grid cell belongs to a path-drawing arithmetic puzzle. A tap extends the path only if a
 * neighbor is the current path end. That neighbor then loses its end mark, and this cell becomes
 * the new end. Activating a cell highlights it, sends its value to Puzzle028 and slides the cover
 * onto it. Cells whose value starts with "_" reset the puzzle when tapped and then activate.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class Cell028 : MonoBehaviour, IPointerDownHandler, IReset
{
    public string value;

    [Space(10)]
    public Cell028 up;
    public Cell028 left, right, down;

    [Space(10)]
    public Image image;
    public GameObject cover;

    public Puzzle028 puzzle;

    /// <summary>
    /// "active" means the cell is on the path, and "current" marks the path end. Setting Active
    /// sets both, and the next step clears current on the previous end.
    /// </summary>
    bool active, current;
    public bool Active
    {
        get { return active; }
        set
        {
            active = value;
            current = value;

            Color color = image.color;
            // Only the alpha changes: 0.4 shows the highlight and 0 hides it.
            color.a = active ? 0.4f : 0f;

            image.color = color;

            if (active)
            {
                // The prefix is dropped before the value is sent, so "_5" adds "5".
                if (this.value.StartsWith("_"))
                {
                    puzzle.Add(this.value.Substring(1));
                }
                else
                {
                    puzzle.Add(this.value);
                }

                // Stops any cover move still running, so the new move starts cleanly.
                cover.transform.DOKill();
                cover.transform.DOLocalMove(transform.localPosition, 0.3f).SetEase(Ease.InSine);
            }
        }
    }

    private void Awake()
    {

    }

    private void CheckCell()
    { 
        if (value.StartsWith("_"))
        {
            puzzle.Reset();
        }
        else
        {
            // A cell already on the path can't be entered again.
            if (Active) return;

            // Neighbors are checked in the order up, left, right, down, and only the first one
            // found with current set is cleared. If none has it, the tap does nothing.
            if (up && up.current)
            {
                up.current = false;
            }
            else if (left && left.current)
            {
                left.current = false;
            }
            else if (right && right.current)
            {
                right.current = false;
            }
            else if (down && down.current)
            {
                down.current = false;
            }
            else
            {
                return;
            }
        }

        Active = true;
    }

    public void Activate()
    {
        Active = true;
    }

    public void Reset()
    {
        Active = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        CheckCell();
    }
}
