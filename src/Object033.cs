/*
 * Runs a draggable piece in the cell-swap puzzle and tracks which Cell033 currently holds it.
 * Pressing the piece locks its cell. Dropping onto a piece is handled as a drop onto its cell.
 * When a drag ends without a drop starting a move, the piece tweens back into its cell.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Object033 : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IDropHandler
{
    Cell033 cell;
    public Cell033 Cell { get { return cell; } }

    public Touchable touchable;

    public AudioSource sound;

    private void Awake()
    {
        // Replaces any assigned Touchable with the one on this object.
        touchable = GetComponent<Touchable>();
    }

    public void SetCell(Cell033 targetCell, bool resetPos)
    {
        cell = targetCell;

        // Only snaps the piece when asked to; otherwise the caller tweens it.
        if (resetPos)
        {
            transform.localPosition = targetCell.transform.localPosition;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // With its own cell locked, dropping the piece back there takes the cell's locked branch
        // and just returns it. The lock clears when that return tween finishes.
        cell.locked = true;
        sound.Play();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        transform.SetAsLastSibling();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Returns the piece home only if no tween but its pulse is running on it, so a drop-handler
        // move isn't doubled.
        var tweens = DOTween.TweensByTarget(transform, true);
        if (tweens == null || tweens.Count == 1)
        {
            cell.Push(this, true);
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        Cell.OnDrop(eventData);
    }
}
