/*
 * Boots the game on load: decides whether level-edit mode is on, keeps the screen awake, applies
 * the shared image material, shows debug panels only when debugging, sets up DOTween, then opens
 * the edit view, a debug level or the main menu. Afterwards it activates the loading controller
 * and turns the Escape key into the scene manager's back handling.
 */
using UnityEngine;

public class GameListener : MonoBehaviour {

  public StartLoadingController startLoadingController;

  private void Awake() {

    // Edit mode turns on only in the editor, and only when the develop panel exists and is active.
    if (Const.isEditor && Singleton<GameManager>.Inst.gui.developPanel && Singleton<GameManager>.Inst.gui.developPanel.gameObject.activeSelf) {
      Config.EditLevelMode = true;
    }

    Log.tag("GameListenner", "Config.EditLevelMode: {0}",
    Config.EditLevelMode);

    Screen.sleepTimeout = SleepTimeout.NeverSleep;

    Singleton<GameManager>.Inst.imageMaterialHack.UpdateMainImages();

    var toggle = Config.Debug;
    Singleton<GameManager>.Inst.gui.debugPanel.fpsCounter.SetActive(toggle);
    Singleton<GameManager>.Inst.gui.debugPanel.gameObject.SetActive(toggle);

    DG.Tweening.DOTween.Init().SetCapacity(50, 10);

    // Edit mode shows the game scene directly instead of changing scene; in debug, a
    // Config.DebugLevel above zero jumps straight to that level.
    if (Config.EditLevelMode) {
      if (Singleton<GameManager>.Inst.gui.gameScene.gameObject.activeSelf == false) {
        Singleton<GameManager>.Inst.gui.menuPanel.gameObject.SetActive(false);
        Singleton<GameManager>.Inst.gui.gameScene.gameObject.SetActive(true);
        Singleton<GameManager>.Inst.gui.gameScene.Touchable = true;

        Singleton<GameManager>.Inst.gui.gameScene.bottomPanel.GetComponent
        <DG.Tweening.DOTweenAnimation>().DORestartById("Show");
      }
    } else if (Config.Debug && Config.DebugLevel > 0) {
      Singleton<Managers.SceneManager>.Inst.ChangeScene(Config.DebugLevel);
    } else {
      Singleton<Managers.SceneManager>.Inst.ChangeScene(typeof(MainMenuScene));
    }
  }

  private void Start() {
    startLoadingController.Activate();
  }

  private void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      // Back presses are ignored while the loading panel is showing.
      if (Singleton<GameManager>.Inst.gui.loadingPanel.Showed) {
        return;
      }
      Singleton<Managers.SceneManager>.Inst.OnBackButtonPressed();
      SFXManager.Inst.PlayGUIClick();
    }
  }
}
