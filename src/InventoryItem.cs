/*
 * An Entity that a click can pick up into the inventory and that then reports inventory events
 * through inspector-assigned lists. Pickup pushes the item into the inventory, and only if that
 * succeeds does it apply the pickup options and fire onPickup. The action, slot click, activation
 * and deactivation notifications are raised by callers of the matching On... methods, such as
 * EntityListener calling OnAction. Each of those methods fires its list only when the list has
 * inspector-assigned listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Top level prefab for any inventory item (the one you can drag or pull so stays in the inventory slot)
/// </summary>
public class InventoryItem : Entity, IPointerClickHandler
{

	#region fields

	#region public

	/// <summary>
	/// Cleared after the first successful pickup unless multiplePickup is set, so later clicks no
	/// longer pick the item up.
	/// </summary>
	public bool pickup = true;

	public bool removeOnPickup = true;

	public bool draggable = true;

	public bool soundOnPickup = true;
	public bool soundOnAction = true;

	public bool disableTouchOnPickup;

	public bool multiplePickup;

	public AudioSource customSound;

	#region events

	[Space(5f)]
	public EventTrigger.TriggerEvent onPickup = new EventTrigger.TriggerEvent();

	public EventTrigger.TriggerEvent onAction = new EventTrigger.TriggerEvent();

	public EventTrigger.TriggerEvent onInventorySlotClick = new EventTrigger.TriggerEvent();

	public EventTrigger.TriggerEvent onInventorySlotActivate = new EventTrigger.TriggerEvent();

	public EventTrigger.TriggerEvent onInventorySlotDeactivate = new EventTrigger.TriggerEvent();

	#endregion events

	#endregion //public
	#endregion

	#region methods

	public void Pickup()
	{
		// If Push returns false, the item is left untouched and nothing fires.
		if (GameManager.Inst.gui.gameGuiPanel.inventory.Push(this))
		{
			if (!multiplePickup)
			{
				pickup = false;
			}
			if (removeOnPickup)
			{
				gameObject.SetActive(false);
			}
			if (disableTouchOnPickup)
			{
				// The touchable flag is inherited from Touchable.
				touchable = false;
			}
			OnPickup();
		}
	}

	public void Remove()
	{
		GameManager.Inst.gui.gameGuiPanel.inventory.Remove(this);
	}

	#region InventorySlot

	/// <summary>
	/// Deactivates active item and removes it texture from cursor (if exists).
	/// Call OnInventorySlotDeactivate callback.
	/// </summary>
	public void DeactivateInventorySlot()
	{
		GameManager.Inst.Inventory.DeactivateSlot(this);
	}

	#endregion InventorySlot

	#region events

	/// <summary>
	/// The class lists IPointerClickHandler again, so pointer clicks reach this method rather than
	/// Entity's; calling the base first keeps onClick firing before the pickup.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
		if (pickup)
		{
			Pickup();
		}
	}

	/// <summary>
	/// Like the other On... methods here, this runs only when the list has inspector-assigned
	/// listeners.
	/// </summary>
	public void OnPickup()
	{
		if (onPickup.GetPersistentEventCount() > 0)
		{
			onPickup.Invoke(null);
		}
	}

	public void OnAction()
	{
		if (onAction.GetPersistentEventCount() > 0)
		{
			onAction.Invoke(null);
		}
	}

	public void OnInventorySlotClick()
	{
		if (onInventorySlotClick.GetPersistentEventCount() > 0)
		{
			onInventorySlotClick.Invoke(null);
		}
	}

	public void OnInventorySlotActivate()
	{
		if (onInventorySlotActivate.GetPersistentEventCount() > 0)
		{
			onInventorySlotActivate.Invoke(null);
		}
	}

	public void OnInventorySlotDeactivate()
	{
		if (onInventorySlotDeactivate.GetPersistentEventCount() > 0)
		{
			onInventorySlotDeactivate.Invoke(null);
		}
	}

	#endregion events

	#endregion
}
