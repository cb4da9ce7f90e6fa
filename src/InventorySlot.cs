/*
 * One inventory slot that shows a picked-up item and handles taps and drags on it. PushItem locks
 * the slot and copies the item's visual: a whole clone for items with children, otherwise its
 * sprite at its on-screen size. The copy starts at the item's world position and tweens into the
 * slot; when the tween ends, the slot unlocks and accepts touch. Tapping toggles the active state
 * that Inventory uses to find the active item. Activating first deactivates the inventory's slots,
 * and both transitions notify the item. Dragging moves the container with the pointer and snaps it
 * back on release. Reset kills animations and restores every visual.
 */
using Analytics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    public Image coverDefault;
    public Image coverActive;

    public RectTransform slotContainerTransform;
    public Touchable slotContainerTouchable;

    public Image slotItemImage;
    public RectTransform slotItemTransform;

    /// <summary>
    /// Design-time container size. It is the item image's resting size and the box that
    /// GetTargetScale fits items into.
    /// </summary>
    private Vector2 initSlotSize;

    private Inventory inventory;

    private InventoryItem item;
    public InventoryItem Item
    {
        get { return item; }
    }

    public bool IsFree
    {
        get
        {
            // A locked slot counts as occupied, so Inventory.FreeSlot skips a slot whose pickup
            // animation or drag is still running.
            return item == null && !isLocked;
        }
    }

	private bool isActive;
	public bool IsActive
	{
		get { return isActive; }
	}

    private bool isLocked;
    private bool draggable;

    private Sequence pickupAnimation;

    private void Awake()
    {
        // The container stays hidden until an item is pushed.
        slotContainerTransform.gameObject.SetActive(false);
        initSlotSize = slotContainerTransform.sizeDelta;
        slotItemTransform.sizeDelta = initSlotSize;

        // The GameManager's Inventory must already be available when this slot's Awake runs.
        inventory = Singleton<GameManager>.Inst.Inventory;
    }

    public void PushItem(InventoryItem item)
    {
        Lock();

        this.item = item;

        // An item with children is cloned whole so all its parts show. The clone's InventoryItem
        // is disabled, and the clone is centred under the item transform, where Reset later
        // destroys it as the first child.
        var isCompositeItem = item.transform.childCount > 0; 
        if (isCompositeItem)
        {
            var itemObject = GameObject.Instantiate(item.gameObject);

            var itemCopy = itemObject.GetComponent<InventoryItem>();
            itemCopy.enabled = false;

            itemCopy.rect.SetParent(slotItemTransform, false); 
            itemCopy.rect.anchoredPosition = Vector2.zero;

            itemObject.SetActive(true);
        }
        else
        {
            slotItemImage.sprite = item.image.sprite;
            slotItemImage.color = Color.white;
            
            // On-screen size is sizeDelta times local scale, made positive because a mirrored item
            // has a negative scale. For example, a 100×50 item at scale (-2, 1) gives 200×50.
            var itemOuterSize = new Vector2(item.rect.sizeDelta.x * item.rect.transform.localScale.x, item.rect.sizeDelta.y * item.rect.transform.localScale.y);
            itemOuterSize = new Vector2(Mathf.Abs(itemOuterSize.x), Mathf.Abs(itemOuterSize.y));
            slotItemTransform.sizeDelta = itemOuterSize;
            
            slotItemImage.enabled = true;
        }

        // The container starts over the picked item's world position, so the copy appears to fly
        // from the scene into the slot.
        slotContainerTransform.position = item.rect.position;
        slotContainerTransform.gameObject.SetActive(true);
        
        // The image first grows to scale 2 over 0.3 s. Then, over 0.5 s, the container moves to
        // the slot centre while the image shrinks to fit the slot. The slot stays locked and
        // untouchable until the sequence completes.
        pickupAnimation = DOTween.Sequence()
                                 .Join(slotItemTransform
                                               .DOScale(2f, 0.3f)
                                               .SetEase(Ease.OutQuad)
                                 )
                                 .Append(slotContainerTransform
                                                 .DOAnchorPos(Vector2.zero, 0.5f)
                                                 .SetEase(Ease.InCubic)
                                 )
                                 .Join(slotItemTransform
                                               .DOScale(GetTargetScale(slotItemTransform.sizeDelta), 0.5f)
                                 )
                                 .OnComplete(() =>
                                 {
                                     Unlock();
                                     slotContainerTouchable.touchable = true;
                                 })
                                 .SetAutoKill(true);
    }

    public void Reset()
    {
        // Killing the sequence without completing it skips its OnComplete, so a pending pickup
        // cannot unlock the slot or enable touch after the reset.
        if (pickupAnimation != null) pickupAnimation.Kill();
        
        // Deactivate runs before item is cleared because it calls back into the item.
        Deactivate();

        if (item)
        {
            // A child under the item transform is treated as the clone that PushItem added.
            var isCompositeItem = slotItemTransform.childCount > 0; 
            if (isCompositeItem)
            {
                Destroy(slotItemTransform.GetChild(0).gameObject);
            }

            item = null;
        }

        slotContainerTransform.gameObject.SetActive(false);
        slotContainerTransform.localPosition = Vector3.zero;
        slotContainerTransform.localScale = Vector3.one;
        slotContainerTransform.sizeDelta = initSlotSize;

        slotItemTransform.localPosition = Vector3.zero;
        slotItemTransform.localScale = Vector3.one;
        slotItemTransform.sizeDelta = initSlotSize;

        slotItemImage.color = Color.clear;
        slotItemImage.sprite = null;
        slotItemImage.enabled = false;

        slotContainerTouchable.touchable = false;

        // The slot becomes free again only after every visual has been restored.
        Unlock();
    }

    private void Lock()
    {
        isLocked = true;
    }

    private void Unlock()
    {
        isLocked = false;
    }

    public void ToggleActive()
    {
        if (isActive) Deactivate();
        else Activate();

        // The click sound plays in both directions.
        SFXManager.Inst.PlayButton3Click();
    }

    private void Activate()
    {
        if(isActive)
            return;

		// Clears every active slot in the inventory first, so this one ends up the only active
		// slot.
		inventory.DeactivateSlots();

        coverDefault.gameObject.SetActive(false);
        coverActive.gameObject.SetActive(true);

        slotItemTransform.DOKill();
        // Lifts the item 20 units. The container then pulses between 0.95 and 1.05 scale with no
        // end, until Deactivate kills the tween.
        slotItemTransform.DOLocalMoveY(20f, 0.3f);

        slotContainerTransform.DOKill();
        slotContainerTransform.localScale = new Vector3(0.95f, 0.95f, 1f);
        slotContainerTransform
            .DOScale(new Vector3(1.05f, 1.05f, 1f), 0.3f)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);


        isActive = true;

        // Precondition: the slot holds an item. The click and drag handlers check this before they
        // call Activate.
        item.OnInventorySlotActivate();
    }

    public void Deactivate()
    {
        if(!isActive)
            return;

        coverDefault.gameObject.SetActive(true);
        coverActive.gameObject.SetActive(false);

        slotItemTransform.DOKill();
        // DOKill stops the lift and the pulse. The image glides back to centre, and the container
        // scale snaps to 1.
        slotItemTransform.DOAnchorPos(Vector2.zero, 0.3f);

        slotContainerTransform.DOKill();
        slotContainerTransform.localScale = Vector3.one;

        isActive = false;

        item.OnInventorySlotDeactivate();
    }

    /// <summary>
    /// Fits the longer side into the slot. For a 200×50 item in a 100×100 slot, x ≥ y, so the scale
    /// is 100 / 200 = 0.5.
    /// </summary>
    private float GetTargetScale(Vector2 startSize)
    {
        var scale = 0f;
        if (startSize.x >= startSize.y)
        {
            scale = initSlotSize.x / startSize.x;
        }
        else
        {
            scale = initSlotSize.y / startSize.y;
        }

        return scale;
    }

    private Vector2 GetTargetSize(Vector2 startSize)
    {
        var scale = 0f;
        if (startSize.x >= startSize.y)
        {
            scale = initSlotSize.x / startSize.x;
        }
        else
        {
            scale = initSlotSize.y / startSize.y;
        }

        return startSize * scale;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Taps are ignored on an empty slot and while a pickup animation or drag holds the lock.
        if(IsFree || isLocked)
            return;

        ToggleActive();
        // The item is told of the click after the toggle has already fired its activate or
        // deactivate callback.
        Item.OnInventorySlotClick();
    }

    #region Drag&Drop
    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        // Clearing pointerDrag stops the event system from sending drag events to this slot for
        // this gesture. The draggable flag also guards the handlers below.
        if (IsFree || isLocked || !Item.draggable)
        {
            draggable = false;
            eventData.pointerDrag = null;
        }
        else
        {
            draggable = true;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!draggable) return;

        // Locking ignores taps during the drag and keeps the slot from counting as free. Activate
        // makes the dragged item the active one.
        Lock();

        Activate();

        slotContainerTouchable.touchable = false;

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!draggable) return;

        SetDraggedPosition(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!draggable) return;

        Unlock();
        
        // On release the container snaps back to the slot centre, and the slot stays active.
        slotContainerTransform.anchoredPosition = Vector2.zero;

        slotContainerTouchable.touchable = true;
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        Vector3 globalMousePos;
        // Converts the screen pointer to a world point on this slot's plane. If the pointer ray
        // misses that plane, the container stays where it was.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(GetComponent<RectTransform>(), data.position, data.pressEventCamera, out globalMousePos))
        {
            slotContainerTransform.position = globalMousePos;
        }
    }
    #endregion
}
