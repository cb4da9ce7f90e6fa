/*
 * Drives one stage's exit: the exit trigger is either clicked directly or, when a key entity is
 * set, handled by a listener tied to that key. Opening the exit plays the door animation or the
 * DOTween door tweens plus a door sound, then reports the level as completed, to the local level
 * controller in edit mode or to LevelManager otherwise. OnExitOpened then plays the success sound
 * and shows the exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StageController : MonoBehaviour {

  public int stageId;
  public GameObject exitTrigger;
  public GameObject door1;
  public GameObject door2;
  public AudioClip bgSound;

  [HideInInspector]
  public LevelController levelController;

  [HideInInspector]
  public ExitController exitController;

  private Animator animator;
  private AudioSource doorAudio;
  private bool isExitOpened = false;

  public void Awake() {
    animator = GetComponent<Animator>();
    doorAudio = GetComponent<AudioSource>();
  }

  public void Start() {
    // In edit mode the level and exit controllers are found by object name, with the first child
    // of "Objects" taken as the exit, and the edited level id is copied to both Config and the
    // exit.
    if (Config.EditLevelMode) {
      levelController =
      GameObject.Find("PanelLevels").GetComponentInChildren<LevelController>();
      exitController = GameObject.Find("Objects").transform.GetChild(0).GetComponent<ExitController>();
      Config.EditLevel = levelController.levelId;
      exitController.levelId = levelController.levelId;
      SFXManager.Inst.PauseBgMusic();
      SFXManager.Inst.PlayStageBg(bgSound);
    }
  }

  public void SetKeyForExit(Entity key) {
    // A set key turns off click handling and turns on the entity listener; a null key does the
    // reverse.
    exitTrigger.GetComponent<EventTrigger>().enabled = !key;
    exitTrigger.GetComponent<DeprecEntityListener>().enabled = key;

    if (key) {
      exitTrigger.GetComponent<DeprecEntityListener>().targetEntity = key;
    }
  }

  public void OpenExit() {

    // An Animator on the stage takes priority; otherwise door1 must carry a DOTweenAnimation and
    // door2 is optional.
    if (animator) {
      animator.SetTrigger("open");
    }
    else {
      door1.GetComponent<DG.Tweening.DOTweenAnimation>().DOPlay();
      if (door2) {
        door2.GetComponent<DG.Tweening.DOTweenAnimation>().DOPlay();
      }
    }
    doorAudio.Play();

    if (Config.EditLevelMode == true) {
      print(string.Format("__________________________________\n" +
      "[EditMode] *** LEVEL {0} SOLVED ****\n",
      levelController.levelId));

      levelController.OnLevelCompleted();
    } else {
      Singleton<LevelManager>.Inst.OnLevelCompleted();
    }
  }

  public void OnExitOpened() {
    SFXManager.Inst.PlayLevelSuccess();
    exitController.Show();
  }

  public void EnableExitTrigger() {
    exitTrigger.SetActive(true);
  }

  public void DisableExitTrigger() {
    exitTrigger.SetActive(false);
  }

  public void OnClickExitTrigger() {
    DisableExitTrigger();
    OpenExit();
  }

  public void EnableObject(string name) {
    transform.FindChild(name).gameObject.SetActive(true);
  }

  public void DisableObject(string name) {
    transform.FindChild(name).gameObject.SetActive(false);
  }
}
