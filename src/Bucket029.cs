/*
 * Runs a water-pouring puzzle. Dropping one bucket onto another pours from the dragged bucket into
 * the target. An ordinary target takes as much as fits. A finish bucket accepts water only from a
 * source holding exactly the finish bucket's capacity, and then fires Events. After a drag the
 * bucket tweens back to its start position, with touch blocked until it arrives. Each label shows
 * value/capacity.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class Bucket029 : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
    public int capacity;
    public int value;

    public bool isFinishBucket;

    public AudioSource hitSound;
    public AudioSource waterSound;

    Text text;
    Touchable touchable;
    RectTransform rect;

    Vector2 startPos;

    void Awake()
    {
        // The label must be the first child.
        text = transform.GetChild(0).GetComponent<Text>();
        touchable = GetComponent<Touchable>();
        rect = GetComponent<RectTransform>();

        startPos = rect.anchoredPosition;

        // A finish bucket's label stays as authored until it first receives water.
        if (!isFinishBucket) UpdText();
    }

    /// <summary>
    /// Removes up to targetValue and returns the amount removed. With value 3 and target 5 it
    /// returns 3 and leaves 0. With value 7 it returns 5 and leaves 2.
    /// </summary>
    int Pull(int targetValue)
    {
        if (targetValue > value)
        {
            int tmp = value;
            value = 0;
            return tmp;
        }
        else
        {
            value -= targetValue;
            return targetValue;
        }
    }

    void Push(Bucket029 srcBucket)
    {
        if (!isFinishBucket)
        {
            // For example, capacity 5 and value 2 leave 3 free, so a source holding 4 gives 3 and
            // keeps 1.
            int freeVolume = capacity - value;

            if (freeVolume > 0)
            {
                value += srcBucket.Pull(freeVolume);

                waterSound.Play();
            }
        }
        else
        {
            // The source's value is compared with this bucket's capacity, so only an exact match
            // pours, and it pours everything.
            if (srcBucket.value == capacity)
            {
                value += srcBucket.Pull(capacity);
                transform.SetSiblingIndex(5);
                UpdText();

                waterSound.Play();

                GetComponent<Events>().Action();
            }
        }

        // The source label is refreshed even when nothing was poured.
        srcBucket.UpdText();

        if (!isFinishBucket)
        {
            UpdText();
        }
    }

    public void UpdText()
    {
        text.text = value + "/" + capacity;
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (eventData.pointerDrag != null)
        {
            Bucket029 bucket = eventData.pointerDrag.GetComponent<Bucket029>();

            if (bucket)
            {             
                Push(bucket);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Moves the dragged bucket to sibling index 5 in the draw order.
        transform.SetSiblingIndex(5);
    }

    /// <summary>
    /// Left empty on purpose. Implementing IDragHandler is what lets the event system pick this
    /// object as a drag target, so the begin and end drag events and drops onto other buckets work.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Touch stays blocked until the return tween finishes.
        touchable.DisableTouch();

        rect.DOAnchorPos(startPos, 0.3f).SetEase(Ease.InSine).OnComplete(() => { touchable.EnableTouch(); });
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        hitSound.Play();
    }
}
