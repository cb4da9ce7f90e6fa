/*
 * Three-slot inventory. Push puts an item in the first free slot and returns false when no slot is
 * free; if the item is already held and does not allow multiple pickup, its old slot is cleared
 * first. Item lookups and the ActiveSlot and FreeSlot properties check slots 0, 1 and 2 in that
 * order, so the list needs at least three entries and these checks ignore any beyond the third.
 * Reset, Remove and DeactivateSlots walk the whole list.
 */
using UnityEngine;
using System.Collections.Generic;


public class Inventory : MonoBehaviour {

    public List<InventorySlot> slots;

    public void Reset()
    {
        slots.ForEach(slot => slot.Reset());
    }

    public bool Push(InventoryItem item)
    {
        // Clearing the old slot first frees it, so a re-picked item can land there again if it is
        // the lowest free slot.
        if (ContainsItem(item) && !item.multiplePickup)
            Remove(item);

        var slot = FreeSlot;

        if (slot != null)
        {
            Log.log("[Inventory] PickUp: {0} ({1})", item.name, slot.name);
            slot.PushItem(item);

            if (item.soundOnPickup) SFXManager.Inst.PlayInventoryPickup();

            return true;
        }

        return false;
    }

    public bool Remove(InventoryItem item)
    {
        foreach (var slot in slots)
        {
            if(!slot.IsFree && slot.Item == item)
            {
                slot.Reset();
                return true;
            }
        }

        return false;
    }

    public bool RemoveActiveItem()
    {
        var slot = ActiveSlot;
        if (slot && !slot.IsFree)
        {
            slot.Reset();
            return true;
        }

        return false;
    }

    public bool IsActiveItemEquals(InventoryItem item)
    {
        var activeItem = ActiveItem;

        if (activeItem && activeItem == item)
            return true;
        
        return false;
    }

    public bool ContainsItem(InventoryItem item)
    {
        return GetItemSlot(item);
    }

    public InventorySlot GetItemSlot(InventoryItem item)
    {
        if (slots[0].Item == item)
            return slots[0];

        if (slots[1].Item == item)
            return slots[1];

        if (slots[2].Item == item)
            return slots[2];

        return null;
    }

    public void DeactivateSlot(InventoryItem item)
    {
        var slot = GetItemSlot(item);
        if(slot) slot.Deactivate();
    }

    public void DeactivateSlots()
    {
        foreach (var slot in slots)
        {
            if(slot.IsActive)
                slot.Deactivate();
        }
    }

    public InventoryItem ActiveItem
    {
        get
        {
            var slot = ActiveSlot;
            return slot ? slot.Item : null;            
        }
    }

    public InventorySlot ActiveSlot
    {
        get
        {
            // A locked empty slot is neither free nor active. Only a slot with an item, or one
            // locked by an animation or drag, can be returned here.
            if (!slots[0].IsFree && slots[0].IsActive) return slots[0];
            if (!slots[1].IsFree && slots[1].IsActive) return slots[1];
            if (!slots[2].IsFree && slots[2].IsActive) return slots[2];

            return null;
        }
    }

    public InventorySlot FreeSlot
    {
        get
        {
            if (slots[0].IsFree) return slots[0];
            if (slots[1].IsFree) return slots[1];
            if (slots[2].IsFree) return slots[2];

            return null;
        }
    }

    public bool IsFull
    {
        // Full when each of the first three slots holds an item or is locked.
        get { return FreeSlot == null; }
    }
}
