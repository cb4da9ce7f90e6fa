/*
 * Reacts when the inventory's active item is tapped onto this object, or when an item or entity is
 * dropped on it, provided that entity is targetEntity or is in targetEntityArray. A match runs
 * OnEntityAction, which can disable touch here, remove the item from the inventory, play its sound
 * and fire its action, and then always fires onAction. The onPointerClick flag picks whether the
 * tap path listens to pointer down or to a full click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class EntityListener : MonoBehaviour, IPointerDownHandler, IDropHandler, IPointerClickHandler
{

	public Entity targetEntity;
	public List<Entity> targetEntityArray;

	public bool onPointerClick;

	[Header("OnAction")]
	public bool disableTouch;
	public bool removeFromInventory;

	[Space(5f)]
	public EventTrigger.TriggerEvent onAction = new EventTrigger.TriggerEvent();

	public void OnEntityAction(Entity entity)
	{
		Log.log("[DeprecEntityListener] OnAction: {0} -> {1}");
		if (disableTouch)
		{
			Touchable targetTouchable = GetComponent<Touchable>();
			if (targetTouchable != null)
			{
				targetTouchable.touchable = false;
			}
		}

		// Sound and item actions apply only to inventory items: customSound plays if assigned,
		// otherwise the shared button click.
		if (entity.inventoryItem)
		{
			if (removeFromInventory)
			{
				GameManager.Inst.Inventory.Remove(entity.inventoryItem);
			}
			if (entity.inventoryItem.soundOnAction)
			{
				if (entity.inventoryItem.customSound)
				{
					entity.inventoryItem.customSound.Play();
				}
				else
				{
					SFXManager.Inst.PlayButton2Click();
				}
			}

			entity.inventoryItem.OnAction();
		}

		onAction.Invoke(null);
	}

	/// <summary>
	/// A null active item is ignored, so tapping with nothing selected does nothing.
	/// </summary>
	private void OnInventoryAction(Entity entity)
	{
		if (entity)
		{
			if (entity == targetEntity || targetEntityArray.Contains(entity))
			{
				OnEntityAction(entity);
			}
		}
	}

	#region events

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!onPointerClick)
		{
			OnInventoryAction(GameManager.Inst.Inventory.ActiveItem);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (onPointerClick)
		{
			OnInventoryAction(GameManager.Inst.Inventory.ActiveItem);
		}
	}

	public void OnDrop(PointerEventData eventData)
	{
		GameObject go = eventData.pointerDrag;
		if (go)
		{
			Entity entity;
			// A drag that starts on an inventory slot carries the slot's item; otherwise the
			// dragged object itself must have an Entity.
			InventorySlot slot = go.GetComponent<InventorySlot>();
			if (slot)
			{
				entity = slot.Item;
			}
			else
			{
				entity = go.GetComponent<Entity>();
			}
			if (entity != null && (entity == targetEntity || targetEntityArray.Contains(entity)))
			{
				OnEntityAction(entity);
			}

		}
	}

	#endregion events


}
