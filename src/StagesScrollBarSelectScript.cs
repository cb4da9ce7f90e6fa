/*
 * Maps a pointer press on a bar to one of count equal slices and selects that stage.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StagesScrollBarSelectScript : MonoBehaviour, IPointerDownHandler {
    
    public int count;
    
    public void OnPointerDown(PointerEventData eventData) {
        Vector2 localCursor;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.pressEventCamera, out localCursor);
        // Converts local x to 0..1 across the width, assuming a centred pivot. With count 7 and
        // pos 0.5, 0.5 / (1/7) = 3.5 gives index 3, which is stage 4. Clamping keeps presses on
        // the edges in range.
        float pos = (localCursor.x + (transform as RectTransform).sizeDelta.x/2)/(transform as RectTransform).sizeDelta.x;
        int index = Mathf.FloorToInt(pos / (1f / count));
        index = Mathf.Clamp(index, 0, count-1);
        GameManager.Inst.gui.stages.SetCurrentStage(index + 1);
    }
}
