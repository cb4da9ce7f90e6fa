/*
 * Plays the GUI click sound on pointer down, before any click is registered.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SoundButton : MonoBehaviour, IPointerDownHandler {

    public void OnPointerDown(PointerEventData eventData) {
        SFXManager.Inst.PlayGUIClick();
    }
}
