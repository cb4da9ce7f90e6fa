/*
 * Holds one peg of a stacking puzzle, keeping stones from bottom to top in increasing id order.
 * Dragging the container pops its top stone and hands the drag over to that stone. The stone's
 * end-drag handler then pushes it into the drop target or back home. The container stays locked
 * from the pop or push until the stone's move tween ends. Holding six stones when it unlocks fires
 * Events on its grandparent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class Container021 : MonoBehaviour, IInitializePotentialDragHandler, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
	public List<Stone021> stones;

	public AudioSource sound;

	public RectTransform rect;

	public bool locked;

	private Stone021 dragStone;

	public void Awake()
	{
		rect = GetComponent<RectTransform>();

		if (stones != null)
		{
			int i = 0;
			foreach (Stone021 stone in stones)
			{
				stone.container = this;

				// Initial stones are placed by their index in the list.
				stone.Rect.anchoredPosition = GetPos(stone.id, i);

				i++;
			}
		}
		else
		{
			stones = new List<Stone021>();
		}
	}

	public bool Push(Stone021 stone)
	{
		if (locked) return false;

		Log.log("Push: " + stone.name + " to: " + name);

		// A stone is accepted when the container is empty or the top id is smaller. With a top id
		// of 2, a stone with id 3 is accepted and one with id 1 is refused.
		if (stones.Count == 0 || stones.Last().id < stone.id)
		{
			Lock();

			stones.Add(stone);

			stone.container = this;

			return true;
		}

		return false;
	}

	public Stone021 Pop()
	{
		// The caller must ensure the list is not empty.
		var stone = stones[stones.Count - 1];

		stones.RemoveAt(stones.Count - 1);

		return stone;
	}

	public void Lock()
	{
		locked = true;
	}

	public void Unlock()
	{
		// Completion is tested each time the container unlocks.
		Check();

		locked = false;
	}

	public Vector2 GetPos(float stoneHeight)
	{
		// Gives the slot of the current top stone.
		return GetPos(stoneHeight, stones.Count - 1);
	}

	public Vector2 GetPos(float stoneHeight, int i)
	{
		// The y value is the container's y plus 57 plus the heights of the first i stones. For
		// example, heights 30 and 24 with i = 2 give y + 111.
		var pos = rect.anchoredPosition;
		pos.y += 57f;

		float h = 0f;
		int j = 0;

		foreach (Stone021 stone in stones)
		{
			if (j >= i) break;

			h += stone.Height;

			j++;
		}

		pos.y += h;

		return pos;
	}

	private void Check()
	{
		if (stones.Count == 6)
		{
			transform.parent.parent.GetComponent<Events>().Action();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!locked) sound.Play();
	}

	public void OnInitializePotentialDrag(PointerEventData eventData)
	{
		// Clearing pointerDrag cancels the drag while the container is locked.
		if (locked) eventData.pointerDrag = null;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (eventData.pointerDrag != null && stones.Count > 0)
		{
			Lock();

			dragStone = Pop();

			// Redirects the drag to the popped stone, so later drag events go to it.
			eventData.pointerDrag = dragStone.gameObject;
			eventData.pointerDrag.GetComponent<DragObject>().OnBeginDrag(eventData);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		print("*");
	}

	public void OnEndDrag(PointerEventData eventData)
	{
	}

	public void OnDrop(PointerEventData eventData)
	{
		Log.log("OnDrop: " + eventData.pointerDrag.name + " to: " + name);
	
		Stone021 stone = eventData.pointerDrag.GetComponent<Stone021>();

		if (stone)
		{
			// Only records the target here. The stone's OnEndDrag performs the move, after Unity
			// has delivered the drop.
			stone.toContainer = this;
			sound.Play();
		}

	}
}
