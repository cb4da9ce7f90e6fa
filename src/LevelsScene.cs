/*
 * Level-select screen for one stage. SetCurrentStage binds its buttons to a consecutive block of
 * levels, and Show refreshes them, sets the menu title to the stage alias and plays the "Show"
 * tween. Clicking a level opens it when it is Available or later, or in debug mode when its state
 * is above zero. Otherwise the click shows a locked or missed dialog.
 */
using DG.Tweening;
using UnityEngine;

public class LevelsScene : Scene {

    public LevelButton[] levelButtons;
    /// <summary>
    /// Taken from this object in Awake unless already assigned.
    /// </summary>
    private DOTweenAnimation animation;
    
	private GUIController gui;
    /// <summary>
    /// Starting at -1 makes the first SetCurrentStage call rebind the buttons, unless that call
    /// passes -1.
    /// </summary>
    private int stageId = -1;
	
    /* ----- */
	
    private void Awake() {
		gui = GameManager.Inst.gui;
        
        if (!animation) {
            animation = GetComponent<DOTweenAnimation>();
        }
    }
	
	/* ----- */
	
    public void SetCurrentStage(int targetStageId) {
        if (stageId == targetStageId) {
            return;
        }
        stageId = targetStageId;
        
        Level[] levels = LevelManager.Inst.Levels;
        // Stages are ten levels apart: stage 3 starts at index 20, so button i gets levels[20 +
        // i].
        int levelId = (stageId - 1) * 10;
        for (int i = 0, n = levelButtons.Length; i < n; ++i) {
            levelButtons[i].SetLevel(levels[levelId]);
            levelId++;
        }
        
        RefreshLevelsButtons();
	}
    
    public void RefreshLevelsButtons() {
        foreach (var button in levelButtons) {
            button.Refresh();
        }
    }
    
    public override void Show() {
        gui.menuPanel.SetButtonText(GameManager.Inst.gui.stages.CurStage.alias);
        RefreshLevelsButtons();
        
        gui.blockTouchPanel.SetBefore(gui.levels.transform);
        
        animation.DORewind();
        animation.DOPlayById("Show");
    }
	
    public override void Hide () {
        Touchable = false;

        // When the next scene is the game scene, the "Hide" tween is skipped and the level list is
        // left as it is.
        if (Managers.SceneManager.Inst.CurSceneType != typeof(GameScene)) {
            animation.DOPlayById("Hide");
        }
    }
	
    public override void OnShowed() {
        Touchable = true;
    }
	
    public override void OnHided() {
        Log.log("LevelsScene.OnHided");
    }
	
	/* ----- */
    
	public void OnClickLevel(Level level) {
        // && binds tighter than ||, so this reads as (debug and state above zero) or (state at
        // least Available).
        if (Config.Debug && level.state > 0 || level.state >= State.Available) {
            Managers.SceneManager.Inst.ChangeScene(level.id);
        } else if (level.state == State.Locked) {
            DialogManager.Inst.ShowDialog("LEVEL CLOSED", "At first complete the previous level").enableMoreGamesGroup();
        } else if (level.state == State.Missed) {
            DialogManager.Inst.ShowDialog("LEVEL MISSED", "Level will be available in future updates").enableMoreGamesGroup();
        }
	}
	
	public void OnClickBackButton() {
        Managers.SceneManager.Inst.ChangeScene(typeof(StagesScene));
	}
	
	/* ----- */
	
	public override void OnBackButtonPressed() {
        Managers.SceneManager.Inst.ChangeScene(typeof(StagesScene));
	}
}
