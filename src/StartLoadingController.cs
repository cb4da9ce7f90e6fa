/*
 * Start-up step: once Activate is called, it finds the loading screen, switches on the stages,
 * levels and dialog objects, and calls getInstance on each manager. Update does nothing until
 * activated. On its second frame it switches the dialogs back off. On its third it ends the
 * loading analytics event, hides the loading scene and destroys this object.
 */
using UnityEngine;

public class StartLoadingController : MonoBehaviour {

	private GUIController gui;
	private LoadingScene loadingScene;
	
	private bool activated;
	private int frame;
	
	/* ----- */

	public void Activate() {
		var loadingCanvas = GameObject.Find("LoadingCanvas");
		if (loadingCanvas) {
			// Only the canvas's first child is checked. Without the canvas, loadingScene stays
			// null and HideLoadingScene skips it.
			loadingScene = loadingCanvas.transform.GetChild(0).GetComponent<LoadingScene>();
		}
		gui = GameManager.Inst.gui;
		initObjects();
		gameObject.SetActive(true);
		activated = true;
	}
	
	private void initObjects() {
		// Activating each object lets Unity run its Awake now. Stages and levels stay active,
		// while the dialogs are turned off again a frame later.
		if (!gui.stages.gameObject.activeSelf) {
			gui.stages.gameObject.SetActive(true);
		}
		if (!gui.levels.gameObject.activeSelf) {
			gui.levels.gameObject.SetActive(true);
		}
		if (!gui.dialogPanel.settingsDialog.gameObject.activeSelf) {
			gui.dialogPanel.settingsDialog.gameObject.SetActive(true);
		}
		if (!gui.dialogPanel.exitDialog.gameObject.activeSelf) {
			gui.dialogPanel.exitDialog.gameObject.SetActive(true);
		}
		if (!gui.dialogPanel.rateUsDialog.gameObject.activeSelf) {
			gui.dialogPanel.rateUsDialog.gameObject.SetActive(true);
		}
		if (!gui.dialogPanel.customDialog.gameObject.activeSelf) {
			gui.dialogPanel.customDialog.gameObject.SetActive(true);
		}
        
        // These calls only force each manager's getInstance to run now; the returned values are
        // not used.
        AdsManager.getInstance();
        DialogManager.getInstance();
        ExtraManager.getInstance();
        GameManager.getInstance();
        LevelManager.getInstance();
        LevelResourcesManager.getInstance();
        LogManager.getInstance();
        PrefsManager.getInstance();
        Managers.SceneManager.getInstance();
        SFXManager.getInstance();
        StagesManager.getInstance();
	}

	private void hideObjects () {
		gui.dialogPanel.settingsDialog.gameObject.SetActive(false);
		gui.dialogPanel.exitDialog.gameObject.SetActive(false);
		gui.dialogPanel.rateUsDialog.gameObject.SetActive(false);
		gui.dialogPanel.customDialog.gameObject.SetActive(false);
    }

	/* ----- */

    void Update () {
    	if (!activated) {
    		return;
    	}
		if (frame < 3) {
			if (frame == 1) {
				hideObjects();
			}
			if (frame == 2) {
				Analytics.Flurry.Instance.EndLogEvent("ShowLoading");
				HideLoadingScene ();
			}
			frame++;
		}
    }
    
	private void HideLoadingScene () {
		if (loadingScene) {
			loadingScene.Hide();
		}
		// Destroying this object ends its Update loop, so the sequence runs once.
		Destroy(gameObject);
	}
}
