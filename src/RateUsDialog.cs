/*
 * Rate-us dialog that shows or hides its own object and opens store or social pages from its
 * buttons. The yes and no buttons also log an analytics event, and no closes the dialog.
 */
using UnityEngine;

public class RateUsDialog : MonoBehaviour {
	
	/* ----- */
	
	public void Show () {
		gameObject.SetActive(true);
	}
	
	public void Hide () {
		gameObject.SetActive(false);
	}
	
	public bool IsShowed () {
		return gameObject.activeSelf;
	}
	
	/* ----- */
	
	public void OnClickYesButton () {
		global::Analytics.Flurry.Instance.LogEvent("DialogRateUs_ButtonYes");
		// Yes opens the store page but leaves the dialog open, unlike the No and Back buttons.
		Application.OpenURL("market://details?id=com.norvaren.doors3");
	}
	
	public void OnClickNoButton () {
		global::Analytics.Flurry.Instance.LogEvent("DialogRateUs_ButtonNo");
		Hide ();
	}
	
	public void OnClickDS1Button () {
		Application.OpenURL ("market://details?id=com.norvaren.doorsseasons.part1");
	}
	
	public void OnClickDS2Button () {
		Application.OpenURL ("market://details?id=com.norvaren.doorsseasons.part2");
	}
	
	public void OnClickBackButton () {
		Hide ();
	}
	
	public void OnClickFbButton () {
		Application.OpenURL ("http://facebook.com/0000000000000000");
	}
	
	public void OnClickVkButton () {
		Application.OpenURL ("http://vk.com/public00000000");
	}
	
	public void OnClickGpButton () {
		Application.OpenURL ("https://plus.google.com/000000000000000000000");
	}
	
	public void OnClickTwButton () {
		Application.OpenURL ("https://twitter.com/intent/user?user_id=0000000000");
	}
}
