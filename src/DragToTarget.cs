/*
 * Counts as complete once the anchored position lies within distance of the zero point, checked
 * when a drag ends. Completion can disable touch, snap or tween to zero, fade the Image and scale,
 * then fires onAction. It repeats on every successful check.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Touchable))]
public class DragToTarget : ConditionBase, IEndDragHandler {

    public float distance;

    [Header("OnAction")]
    public bool disableTouch = true;
    /// <summary>
    /// Negative skips the move, zero snaps instantly, a positive value is the tween duration in
    /// seconds.
    /// </summary>
    public float doMove;
    public float doFade = -1;
    public Vector2 doScale = Vector2.zero;

    [Space(5)]
    public EventTrigger.TriggerEvent onAction = new EventTrigger.TriggerEvent();

    private bool isChecked;
    private bool isComplete;

    private RectTransform rect;

    public void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    public override void Check()
    {
        CheckIt();
    }

    public override bool IsTrue()
    {
        // Only the first query evaluates; later calls return the stored result until a check
        // reruns.
        if (!isChecked)
            CheckIt();
        
        return isComplete;
    }

    public override bool CheckIt()
    {
        if (!isChecked)
            isChecked = true;
        // Example: distance 20 and position (12, 16) give exactly 20, which is complete.
        isComplete = Vector2.Distance(rect.anchoredPosition, Vector2.zero) <= distance;
        if (isComplete)
            OnAction();

        return isComplete;
    }

    public void OnAction()
    {
        if (disableTouch)
            GetComponent<Touchable>().DisableTouch();

        if (doMove >= 0)
        {
            if (doMove == 0)
                rect.anchoredPosition = Vector2.zero;
            else
                rect.DOAnchorPos(Vector2.zero, doMove).SetEase(Ease.InSine);
        }

        if (doFade != -1)
            GetComponent<Image>().DOFade(doFade, 0.5f).SetEase(Ease.InSine);

        if (doScale != Vector2.zero)
            rect.DOScale(new Vector3(doScale.x, doScale.y, 1), 0.5f).SetEase(Ease.InSine);
        
        onAction.Invoke(null);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        CheckIt();
    }
}
