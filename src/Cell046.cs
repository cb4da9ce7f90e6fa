/*
 * A grid slot whose condition holds when the object it holds is the one it requires. Dropping an
 * object here swaps contents: the dragged object's old slot takes this slot's object with the
 * slower tween, and this slot takes the dragged one quickly. Each push re-runs the condition
 * checker.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class Cell046 : ConditionBase, IEventSystemHandler, IDropHandler {
    public Object046 requiredObject;
    public Object046 curObject;
	public ConditionChecker conditionChecker;

	void Start() { 
		curObject.SetCell(this, true);
	}

	public override void Check() {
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
            var otherObject = eventData.pointerDrag.GetComponent<Object046>();
            if (otherObject)
            {               
                // This must run before the next line, which repoints otherObject.Cell to this
                // slot.
                otherObject.Cell.Push(this.curObject, false);           
                this.Push(otherObject, true);
                otherObject.sound.Play();
            }
        }
    }

    public void Push(Object046 targetObject, bool fast)    
    {       
        targetObject.SetCell(this, false);
        this.curObject = targetObject;

        conditionChecker.Check();

        targetObject.transform.SetAsLastSibling();
        // Touch stays off until the piece reaches its slot.
        targetObject.touchable.DisableTouch();  
        targetObject.transform.DOLocalMove(targetObject.Cell.transform.localPosition, fast? 0.1f : 0.5f).SetEase(Ease.OutSine).OnComplete(()=> {                     
            targetObject.touchable.EnableTouch();           
        });
    }
}
