/*
 * Snaps a horizontal scroll view to one of its items. Update eases the normalized position toward
 * a target until they match, and a drag longer than stepSens pixels moves by exactly one item. A
 * changed item is reported to the stages screen as a 1-based stage id.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectSnap : MonoBehaviour {
	
	public GameObject[] items;
	public float stepSens;
	public Text stageNameLabel;
	
	private int count;
	private int index;

	private ScrollRect scroll;
	private bool lerp;
	private float target;
	
	/* ----- */
	
	void Start () {
		scroll = gameObject.GetComponent<ScrollRect>();
		scroll.inertia = false;
		
		count = items.Length;
		target = 0;
		lerp = true;
	}
	
	void Update () {
		if (lerp) {
			// Frame-rate-scaled easing whose speed grows with the ScrollRect's elasticity setting.
			scroll.horizontalNormalizedPosition = Mathf.Lerp(scroll.horizontalNormalizedPosition, target, 10 * scroll.elasticity * Time.deltaTime);
			if (Mathf.Approximately(scroll.horizontalNormalizedPosition, target)) {
				lerp = false;
			}
		}
	}

	/* ----- */
	
	public void DragBegin () {
		lerp = false;
	}
	
	public void DragEnd (BaseEventData data) {
		if (scroll.horizontal) {
			var eventData = (PointerEventData)data;
			float diff = eventData.position.x - eventData.pressPosition.x;
			int dir = index;
			// A drag left by more than stepSens moves to the next item and a drag right moves to
			// the previous one, clamped at both ends. A shorter drag just springs back to the
			// current item.
			if (diff < -stepSens) {
				if (index < count - 1) {
					dir++;
				}
			} else if (diff > stepSens) {
				if (index > 0) {
					dir--;
				}
			}
			if (dir != index) {
				SetActiveItem(dir);
				OnActiveItemChanged();
			} else {
				lerp = true;
			}
		}
	}

	public void OnScrollBarPointerDown (BaseEventData data) {
		lerp = false;
	}
	
	/* ----- */
	
	public void SetActiveItem(int targetItemIndex) {
		if (index != targetItemIndex) {
			index = targetItemIndex;
			// With 5 items, index 2 maps to 2/4 = 0.5, the middle of the content.
			target = (float)index / (count - 1);
		}
		lerp = true;
	}

	public void OnActiveItemChanged() {
		GameManager.Inst.gui.stages.SetCurrentStage(index + 1);
	}
}
