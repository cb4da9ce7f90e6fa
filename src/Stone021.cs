/*
 * Each stone in a Container021 stack stacks at 60% of its rect height. When a drag ends, it tries
 * the container it was dropped on, falls back to its origin container, and then tweens into the
 * top slot of whichever container took it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Stone021 : MonoBehaviour, IEndDragHandler
{
	public int id;

	public Container021 container;

	public Container021 toContainer;

	RectTransform rect;

	float height;

	public float Height
	{
		get
		{
			// Computes the height lazily when read before Awake. For example, a height of 50 gives
			// 30.
			if (height == 0) height = Rect.sizeDelta.y * 0.6f;

			
			return height;
		}
	}

	public RectTransform Rect
	{
		get
		{
			if (!rect) rect = GetComponent<RectTransform>();

			return rect;
		}
	}

	public void Awake()
	{
		rect = GetComponent<RectTransform>();
		height = rect.sizeDelta.y * 0.6f;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		Log.log("Stone OnEndDrag: " + name + " | Container: " + container.name);

		// Unlocking the origin first lets the fallback push back into it succeed.
		container.Unlock();

		if (toContainer == null) toContainer = container;

		if (toContainer.Push(this))
		{
			toContainer = null;
		}
		else
		{
			toContainer = null;
			container.Push(this);
		}

		// Push has updated container, and GetPos uses the new stack count, so the stone moves to
		// that container's top slot.
		rect.DOLocalMove(container.GetPos(id), 0.3f).SetEase(Ease.InSine).OnComplete(container.Unlock);
	}
}
