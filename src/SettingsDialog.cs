/*
 * Settings dialog with one sound toggle. Show reflects the stored sound setting in a label. The
 * toggle flips the stored value, updates the label and enables or disables sound through the game
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialog : MonoBehaviour {
	private const string yesSymbol = "X";
	private const string noSymbol = "";
	
	public Text soundValue;
	
	/* ----- */
	
	public void Show () {
		gameObject.SetActive(true);
		soundValue.text = PrefsManager.Inst.IsSoundsEnabled() ? yesSymbol : noSymbol;
	}
	
	public void Hide () {
		gameObject.SetActive(false);
	}
	
	public bool IsShowed () {
		return gameObject.activeSelf;
	}
	
	/* ----- */
	
	public void OnClickBackButton () {
		Hide ();
	}
	
	public void OnClickSoundButton () {
		// The toggle reads the stored preference, not the label, so it always flips the real
		// setting.
		bool enabled = !PrefsManager.Inst.IsSoundsEnabled ();
		PrefsManager.Inst.SetSounds (enabled);
		soundValue.text = enabled ? yesSymbol : noSymbol;
		if (enabled) {
            GameManager.Inst.EnableSound();
		} else {
            GameManager.Inst.DisableSound();
		}
	}
}
