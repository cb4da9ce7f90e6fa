/*
 * Main menu scene that drives the shared menu panel's Animator through its integer "Scene"
 * parameter, using 1 here and 2 when leaving. Play jumps straight to the stored continue level,
 * Levels activates and switches to the stages screen, and the back button shows the exit dialog.
 */
using UnityEngine;

public class MainMenuScene : Scene {
	
	private GUIController gui;
	
	/* ----- */
	
	private void Awake() {
		gui = GameManager.Inst.gui;
	}
	
	/* ----- */
	
	public override void Show() {
		// Re-fetches gui when Show is called before it was cached.
		if (!gui) {
			gui = GameManager.Inst.gui;
		}
		gui.menuPanel.GetComponent<Animator>().SetInteger("Scene", 1);
		gui.menuPanel.SetButtonText("LEVELS");
	}
	
	public override void Hide () {
		gui.menuPanel.GetComponent<Animator>().SetInteger("Scene", 2);
		Touchable = false;
	}
	
	public override void OnHided() {
	}
	
	public override void OnShowed () {
		gui.menuPanel.GetComponent<Animator>().SetInteger("Scene", 1);
		gui.blockTouchPanel.SetBefore(gui.mainMenu.transform);
		Touchable = true;
	}
	
	/* ----- */
	
	public void OnClickPlayButton () {
		Managers.SceneManager.Inst.ChangeScene(PrefsManager.Inst.GetContinueLevelId());
	}
	
	public void OnClickLevelsButton() {
		gui.blockTouchPanel.SetBefore(gui.stages.transform);
		gui.stages.gameObject.SetActive(true);
		Managers.SceneManager.Inst.ChangeScene(typeof(StagesScene));
	}
	
	/* ----- */
	
	public override void OnBackButtonPressed() {
		DialogManager.Inst.ShowExitDialog ();
	}
}
