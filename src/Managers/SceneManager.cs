/*
 * Switches between the GUI's scenes and routes back-button presses. ChangeScene hides the current
 * scene, shows the new one and logs analytics events, and touch input stays off until the shown
 * scene reports back through OnSceneShowed. OnSceneHided likewise notifies the previous scene once
 * it has finished hiding. The active flags make each callback act at most once per change and
 * ignore reports from other scenes. Awake fetches the GUI controller from the game manager, so it
 * must run before any other call.
 */
using UnityEngine;
using Analytics;


namespace Managers {

public class SceneManager : Singleton< SceneManager > {

    Scene prevScene;
    Scene curScene;

    bool isPrevSceneActive;
    bool isCurSceneActive;

    GUIController gui;

    static System.Action bk;

    public Scene PrevScene { get { return prevScene; } } 
    public Scene CurScene { get { return curScene; } } 
    public System.Type PrevSceneType { get { return prevScene.GetType(); } }
    public System.Type CurSceneType { get { return curScene.GetType(); } }

    /// <summary>
    /// Disabling the GUI's graphic raycaster blocks UI input while a transition runs.
    /// </summary>
    bool Touchable { 
        get { return gui.graphicRaycaster.enabled; } 
        set { gui.graphicRaycaster.enabled = value; } 
    }

    void Awake() {        
        gui = Singleton< GameManager >.Inst.gui;
    }
    
    public void ChangeScene(int levelId) {

        Touchable = false;

        // The level is loaded through the level manager first, and the game scene is shown only in
        // its completion callback.
        Singleton< LevelManager >.Inst.LoadLevel(levelId, () => {         
            Singleton< SceneManager >.Inst.ChangeScene(typeof(GameScene));
        });
    }

    public void ChangeScene(System.Type targetSceneType) {

        Touchable = false;

        isCurSceneActive = false;

        // prevScene is replaced only when a current scene exists.
        if (curScene) prevScene = curScene;

        curScene = GetScene(targetSceneType);
        if (prevScene) {
            prevScene.Hide();
             isPrevSceneActive = true;
        }

        curScene.Show();

        if (prevScene) Flurry.Instance.EndLogEvent("ShowScene_" + prevScene.name);
        Flurry.Instance.BeginLogEvent("ShowScene_" + curScene.name);
    }

    public void OnSceneHided( System.Type sceneType ) {

        if (prevScene == null) return;

        if (sceneType != prevScene.GetType()) return;

        if (!isPrevSceneActive) return;
        isPrevSceneActive = false;
        prevScene.OnHided();
    }

    public void OnSceneShowed( System.Type sceneType ) {

        if (sceneType != curScene.GetType()) return;

        if (isCurSceneActive) return;

        // In edit-level mode, the scene is not marked active and OnShowed is not called, but input
        // is still re-enabled.
        if (Config.EditLevelMode) {
            
        } else {
            isCurSceneActive = true;
            curScene.OnShowed();
        }

        Touchable = true;
    }

    public Scene GetScene(System.Type sceneType) {

        Scene scene;

        // Any type not listed falls back to the main menu.
        if (sceneType == typeof(MainMenuScene))  scene = gui.mainMenu;
        else if (sceneType == typeof(StagesScene)) scene = gui.stages;
        else if (sceneType == typeof(LevelsScene))  scene = gui.levels;
        else if (sceneType == typeof(GameScene))  scene = gui.gameScene;
        else scene = gui.mainMenu;

        return scene;
    }

    public void OnBackButtonPressed() {
		// Each press closes one open dialog or the help panel, checked in this order. Only when
		// none is open does the active scene receive the press.
		if (gui.dialogPanel.settingsDialog.IsShowed()) {
			gui.dialogPanel.settingsDialog.Hide();
		} else if (gui.dialogPanel.exitDialog.IsShowed()) {
			gui.dialogPanel.exitDialog.Hide();
		} else if (gui.dialogPanel.customDialog.IsShowed()) {
			gui.dialogPanel.customDialog.Hide();
		} else if (gui.dialogPanel.rateUsDialog.IsShowed()) {
			gui.dialogPanel.rateUsDialog.Hide();
		} else if (gui.gameGuiPanel.helpPanel.IsShowed()) {
			gui.gameGuiPanel.helpPanel.Hide();
		} else if (isCurSceneActive && curScene) {
			curScene.OnBackButtonPressed();
		}
    }
}

} // namespace Managers
