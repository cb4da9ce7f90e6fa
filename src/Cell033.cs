/*
 * Each slot in a swap puzzle holds one Object033. Dropping a piece onto an unlocked cell swaps it
 * with that cell's current piece. A locked cell sends the dropped piece back instead. A cell
 * counts as satisfied when its current piece is its required one. The locked flag is set by
 * pressing a piece, by a move in progress, or in the inspector.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Cell033 : ConditionBase, IDropHandler
{
    public Object033 requiredObject;
    public Object033 curObject;

    public ConditionChecker conditionChecker;

    public bool locked;

    private void Awake()
    {
        // The cell copies its required piece's position and size, so its drop area matches that
        // piece.
        transform.localPosition = requiredObject.transform.localPosition;
        ((RectTransform)transform).sizeDelta = ((RectTransform)requiredObject.transform).sizeDelta;
    }

    private void Start()
    {
        // Passing true snaps the starting piece onto the cell.
        curObject.SetCell(this, true);

        if (locked)
        {
            curObject.touchable.DisableTouch();
        }
        else
        {
            // Pieces wider than 100 units pulse to 95%, and all others to 90%, looping forever.
            // Object033.OnEndDrag relies on this being the piece's only idle tween.
            float scale = ((RectTransform)curObject.transform).sizeDelta.x > 100 ? 0.95f : 0.9f;
            curObject.transform.DOScale(new Vector3(scale, scale, 1f), 0.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public override void Check()
    {
        IsTrue();
    }

    public override bool IsTrue()
    {
        return CheckIt();
    }

    public override bool CheckIt()
    {
        return curObject == requiredObject;
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (eventData.pointerDrag != null)
        {
            Object033 obj = eventData.pointerDrag.GetComponent<Object033>();

            if (obj)
            {
                if (!locked)
                {
                    // The dragged piece's old cell is read before Push reassigns it. That cell
                    // receives this cell's piece with the slow move, and the dragged piece comes
                    // here with the fast one.
                    obj.Cell.Push(curObject, false);
                    Push(obj, true);
                }
                else
                {
                    obj.Cell.Push(obj, false);
                }

                obj.sound.Play();
            }
        }
    }

    public void Push(Object033 targetObject, bool fast)
    {
        // Passing false leaves the position alone, so the piece tweens instead of jumping.
        targetObject.SetCell(this, false);
        curObject = targetObject;
        conditionChecker.Check();

        targetObject.transform.SetAsLastSibling();

        targetObject.touchable.DisableTouch();
        // Drops onto this cell are refused until the move tween completes.
        locked = true;

        targetObject.transform.DOLocalMove(targetObject.Cell.transform.localPosition, fast ? 0.1f : 0.5f).SetEase(Ease.OutSine).OnComplete(() => {
            targetObject.touchable.EnableTouch();
            locked = false;
        });
    }
}
