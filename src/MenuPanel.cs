/*
 * Shared menu bar that animates its text button and forwards back and settings clicks. The
 * text-button click is routed by current scene type: main menu opens stages, stages opens the
 * current stage, and levels goes back. It can also toggle its background objects, or all its
 * direct children, at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuPanel : MonoBehaviour {

	private GUIController gui;
	public Plane2Controller plane2Controller;
    public Text textButton;
    [Space(5)]
    public GameObject[] bgObjects;
	
	/* ----- */

	public void Awake() {
		gui = GameManager.Inst.gui;
	}
	
	/* ----- */
	
	public void SetButtonText(string text) {
        // Clearing first makes DOText type the new text in from nothing over 0.3 s with uppercase
        // scrambling, instead of morphing the old label.
        textButton.text = string.Empty;
		textButton.DOText(text, 0.3f, false, ScrambleMode.Uppercase).SetEase(Ease.InSine);
	}

    public void OnPressTextButton() {
        var curScene = Managers.SceneManager.Inst.CurScene;
        // The click sound plays only while some scene is current.
        if (curScene != null) {
            SFXManager.Inst.PlayGUIClick();
        }
    }
	
	/* ----- */
	
	public void OnClickBackButton() {
        Managers.SceneManager.Inst.OnBackButtonPressed();
	}
	
	public void OnClickSettingsButton() {
        DialogManager.Inst.ShowSettingsDialog();
	}
	
	public void OnClickTextButton() {
        var curSceneType = Managers.SceneManager.Inst.CurSceneType;
        // Any other scene type, such as the game scene, makes the text button do nothing.
        if (curSceneType != null) {
            if (curSceneType == typeof(MainMenuScene)) {
                gui.mainMenu.OnClickLevelsButton();
            } else if (curSceneType == typeof(StagesScene)) {
                gui.stages.OnClickStage();
            } else if (curSceneType == typeof(LevelsScene)) {
                gui.levels.OnClickBackButton();
            }
        }
	}

    public void ShowBg() {
        foreach (var obj in bgObjects) {
            obj.gameObject.SetActive(true);
        }
    }

    public void HideBg() {
        foreach (var obj in bgObjects) {
            obj.gameObject.SetActive(false);
        }
    }

    public void ShowObjects() {
        // Iterating a Transform visits only its direct children, not deeper descendants.
        foreach (Transform child in this.transform) {
            child.gameObject.SetActive(true);
        }
    }

    public void HideObjects() {
        foreach (Transform child in this.transform) {
            child.gameObject.SetActive(false);
        }
    }
}
