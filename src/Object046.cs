/*
 * A draggable piece that sits in one Cell046 at a time. It plays its sound on press and comes to
 * the front when dragged. Drops that land on it are forwarded to its slot. When a drag ends, it
 * slides back to its slot unless a tween is already moving it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class Object046 : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IDropHandler {
    
    Cell046 cell;

    public Cell046 Cell { get { return cell; } }
    public Touchable touchable;
    public AudioSource sound;       
	
    void Awake() {
        touchable = GetComponent<Touchable>();      
    }

    public void SetCell(Cell046 targetCell, bool resetPos)
    {
        cell = targetCell;
        if (resetPos)
        {
            transform.localPosition = targetCell.transform.localPosition;  
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        sound.Play();
    }

    public void OnBeginDrag(PointerEventData eventData) {
        transform.SetAsLastSibling();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // A drop pushes this piece and starts its tween, so a playing tween means it already has a
        // new slot.
        if (DOTween.TweensByTarget(transform, true) == null || DOTween.TweensByTarget(transform, true).Count == 0)
        {
            cell.Push(this, true);
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        Cell.OnDrop(eventData);
    }
}
