/*
 * Stage-select screen. Start binds stage data to the buttons and defaults the current stage to 1,
 * and SetCurrentStage keeps the snapping scroll, current id and menu title in step. Ids 1 to 5 are
 * regular stages whose click opens the levels screen when reachable, while 6 and 7 open store
 * pages. Prev and next stay within 1 to 7. Show either starts the menu panel animation when coming
 * from the main menu, or reports the scene as shown after 0.5 s.
 */
using Managers;
using UnityEngine;

public class StagesScene : Scene {
	
	public StageButton[] stageButtons;
	public ScrollRectSnap scroll;
	public CanvasGroup canvasGroup;
	
	/// <summary>
	/// 0 means no stage has been chosen yet; Start replaces it with 1, and the title refresh skips
	/// 0.
	/// </summary>
	private int curStageId;
	
	private GUIController gui;

	/* ----- */
	
	public Stage CurStage {
		get {
			return StagesManager.Inst.GetStage(curStageId);
		}
	}

	/* ----- */
	
	void Start () {
		// Starts transparent; Show sets alpha to 1 and OnHided sets it back to 0.
		canvasGroup.alpha = 0;

		if (!gui) {
			gui = GameManager.Inst.gui;
		}
		
		var stages = StagesManager.Inst.Stages;
		// Needs at least as many buttons as stages; extra buttons keep a null stage, which Refresh
		// skips.
		for (int i = 0, n = stages.Length; i < n; ++i) {
			stageButtons[i].stage = stages[i];
		}
		
		if (curStageId == 0) {
			curStageId = 1;
		}
	}
	
	public override void Show () {
		gui.blockTouchPanel.SetBefore(transform);
		
		canvasGroup.alpha = 1;
		// From the main menu, the panel Animator handles the transition. Otherwise the shown
		// notification is sent to the scene manager by a delayed Invoke.
		if (SceneManager.Inst.PrevSceneType == typeof(MainMenuScene)) {
			gui.menuPanel.GetComponent<Animator>().SetInteger("Scene", 2);
		} else {
			this.Invoke("SceneManagerOnSceneShowed", 0.5f);
		}
		
		RefreshStagesButtons();
		RefreshStageNameLabel();
	}
	
	public override void Hide () {
		Touchable = false;
	}
	
	public override void OnHided() {
		canvasGroup.alpha = 0;
	}
	
	public override void OnShowed () {
		gui.menuPanel.GetComponent<Animator>().ResetTrigger("ShowStages");
		Touchable = true;
	}
	
	/* ----- */
	
	private void SceneManagerOnSceneShowed() {
		SceneManager.Inst.OnSceneShowed(typeof(StagesScene));
	}
	
	/* ----- */
	
	private void RefreshStagesButtons () {
		foreach (var button in stageButtons) {
			button.Refresh();
		}
	}
	
	private void RefreshStageNameLabel() {
		if (curStageId == 0) {
			return;
		}
		// Stages 6 and 7 get fixed titles instead of an alias, and ids above 7 leave the title
		// unchanged.
		if (curStageId <= 5) {
			gui.menuPanel.SetButtonText(CurStage.alias);
		} else if (curStageId == 6) {
			gui.menuPanel.SetButtonText("Doors Seasons");
		} else if (curStageId == 7) {
			gui.menuPanel.SetButtonText("Doors Seasons 2");
		}
	}
	
	public void SetCurrentStage (int stageId) {
		curStageId = stageId;
		scroll.SetActiveItem(stageId - 1);
		RefreshStageNameLabel();
	}
	
	public void SetPrevStage () {
		if (curStageId > 1) {
			SetCurrentStage(curStageId - 1);
		}
	}
	
	public void SetNextStage () {
		if (curStageId < 7) {
			SetCurrentStage(curStageId + 1);
		}
	}
	
	/* ----- */
	
	public void OnClickStage() {
		OnClickStage(curStageId);
	}
	
	public void OnClickStage(int stageId) {
		// A click on a stage other than the current one is ignored; the stage has to be selected
		// first through the scroll, bar or arrows.
		if (stageId == curStageId) {
			if (stageId <= 5) {
				// Same precedence as level clicks: (debug and state above zero) or (state at least
				// Available).
				if (Config.Debug && CurStage.state > 0 || CurStage.state >= State.Available) {
					gui.levels.SetCurrentStage(stageId);
					SceneManager.Inst.ChangeScene(typeof(LevelsScene));
				} else if (CurStage.state == State.Locked) {
					DialogManager.Inst.ShowDialog("STAGE CLOSED", "At first complete the previous stage").enableMoreGamesGroup();
				} else if (CurStage.state == State.Missed) {
					DialogManager.Inst.ShowDialog("STAGE MISSED", "Stage will be available in future updates").enableMoreGamesGroup();
				}
			} else if (stageId == 6) {
				Application.OpenURL("market://details?id=com.norvaren.doorsseasons.part1");
			} else if (stageId == 7) {
				Application.OpenURL("market://details?id=com.norvaren.doorsseasons.part2");
			}
		}
	}
	
	public void OnClickBackButton () {
		SceneManager.Inst.ChangeScene(typeof(MainMenuScene));
	}
	
	/* ----- */
	
	public override void OnBackButtonPressed () {
		SceneManager.Inst.ChangeScene(typeof(MainMenuScene));
	}
}
