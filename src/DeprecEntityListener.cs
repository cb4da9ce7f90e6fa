/*
 * Fires onAction when a target entity is used on this object. It is used either as the inventory's
 * active item when this object is pressed or clicked, or by being dropped here (directly or
 * through an inventory slot holding it). An entity with an inventory item can first be removed
 * from the inventory, play a sound and run the item's own action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DeprecEntityListener : Entity, IPointerDownHandler, IDropHandler, IPointerClickHandler
{
    public Entity targetEntity;
    public List<Entity> targetEntityArray;
    public bool removeFromInventory;
    public bool onPointerClick;
    [Space(5)]
    public EventTrigger.TriggerEvent onAction = new EventTrigger.TriggerEvent();

    
    public void OnEntityAction(Entity entity)
    {
        Log.log("[DeprecEntityListener] OnAction: {0} -> {1}", entity.name, name);
        if (entity.inventoryItem)
        {
            if (removeFromInventory)
                GameManager.Inst.Inventory.Remove(entity.inventoryItem);

            if (entity.inventoryItem.soundOnAction)
            {
                if (entity.inventoryItem.customSound)
                    entity.inventoryItem.customSound.Play();
                else
                    SFXManager.Inst.PlayButton2Click();
            }
            entity.inventoryItem.OnAction();
        }
        onAction.Invoke(null);
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        // onPointerClick chooses which pointer event triggers the inventory check, so only one of
        // the two fires it.
        if (!onPointerClick)
            OnInventoryAction();
    }
    
    public new void OnPointerClick(PointerEventData eventData)
    {
        // Entity's click handler is hidden with new, so the base behaviour is called explicitly
        // first.
        base.OnPointerClick(eventData);

        if (onPointerClick)
            OnInventoryAction();
    }
    
    private void OnInventoryAction()
    {
        var entity = GameManager.Inst.Inventory.ActiveItem;
        if (entity)
            if (entity == targetEntity || targetEntityArray.Contains(entity))
                OnEntityAction(entity);
    }
    
    public void OnDrop(PointerEventData eventData)
    {
        GameObject dropped = eventData.pointerDrag;
        if (dropped)
        {
            Entity entity;
            var slot = dropped.GetComponent<InventorySlot>();
            if (slot)
                entity = slot.Item;
            else
                entity = dropped.GetComponent<Entity>();
            
            if (entity != null && (entity == targetEntity || targetEntityArray.Contains(entity)))
                OnEntityAction(entity);
        }
    }
}
