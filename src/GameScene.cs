/*
 * Scene wrapper for gameplay. Show and Hide restart the panels' "Show" or "Hide" tweens and swap
 * menu music for the stage background sound. The OnShowed and OnHided callbacks then re-enable
 * touch and notify the level manager, or destroy the current level. Restart and ChangeLevel follow
 * the same pattern: they block touch and hide the keyboard, and OnRestarted or OnLevelChanged undo
 * that blocking. OnLevelShowed receives true after a show or level change, but false after a
 * restart.
 */
using DG.Tweening;
using UnityEngine;

public class GameScene : Scene {
    
    public RectTransform levelPanel;    
    public RectTransform bottomPanel;
    
    public GameObject levelRestartSplash;

	private GUIController gui;
	
	/* ----- */
	
	public void Awake() {
		// gui is cached only here, and Hide, Restart and ChangeLevel all dereference it, so they
		// depend on Awake having run.
		gui = GameManager.Inst.gui;
	}
	
	/* ----- */
	
	public override void Show () {
		gameObject.SetActive(true);
        
        levelPanel.GetComponent<DOTweenAnimation>().DORestartById("Show");
        bottomPanel.GetComponent<DOTweenAnimation>().DORestartById("Show");
        
        // Activates the game GUI panel only when it is inactive, so repeated shows leave it as it
        // is.
        if (!GameManager.Inst.gui.gameGuiPanel.gameObject.activeSelf) {
            GameManager.Inst.gui.gameGuiPanel.gameObject.SetActive(true);
        }

        SFXManager.Inst.PauseBgMusic();
        SFXManager.Inst.PlayStageBg(LevelManager.Inst.StageController.bgSound);
	}
	
	public override void Hide () {
		Touchable = false;
		gui.gameGuiPanel.keyboard.HideForced();
        gui.menuPanel.ShowObjects();
        
        SFXManager.Inst.PauseStageBg();
        SFXManager.Inst.PlayBgMusic();
        
        levelPanel.GetComponent<DOTweenAnimation>().DORestartById("Hide");
        bottomPanel.GetComponent<DOTweenAnimation>().DORestartById("Hide");
	}
	
	public override void OnShowed() {
		Touchable = true;
		gui.menuPanel.HideObjects();
		LevelManager.Inst.OnLevelShowed(true);
	}
	
	public override void OnHided() {
		// Destroying the level here rather than in Hide keeps it in place while the "Hide" tweens
		// run.
		LevelManager.Inst.DestroyCurLevel();
		gameObject.SetActive(false);
	}
	
	/* ----- */
	
	public void Restart() {
		Touchable = false;
		gui.gameGuiPanel.keyboard.HideForced();
        
		levelRestartSplash.SetActive(true);
        
        SFXManager.Inst.PlayStageBg(LevelManager.Inst.StageController.bgSound);
	}
	
	public void OnRestarted() {
		Touchable = true;
		LevelManager.Inst.OnLevelShowed(false);
	}
	
	public void ChangeLevel() {
		Touchable = false;
		gui.gameGuiPanel.keyboard.HideForced();
		gui.menuPanel.ShowBg();
        levelPanel.GetComponent<DOTweenAnimation>().DORestartById("ChangeLevel");
        
        SFXManager.Inst.PlayStageBg(LevelManager.Inst.StageController.bgSound);
	}
	
	public void OnLevelChanged() {
		Touchable = true;
		gui.menuPanel.HideBg();
		LevelManager.Inst.OnLevelShowed(true);
	}
	
	/* ----- */
	
	public override void OnBackButtonPressed() {
		GameManager.Inst.gui.gameGuiPanel.gameMenu.Toggle();
	}
}
