/*
 * Shows an exit object and plays its tween when a level ends. On the next-button click it either
 * logs completion in level edit mode or asks the level manager to advance.
 */
using DG.Tweening;
using UnityEngine;

public class ExitController : MonoBehaviour {
	
	public GameObject exit;
	public DOTweenAnimation exitAnimation;

    public int levelId;
	
	/* ----- */
	
    void Awake() {
	}
	
	/* ----- */
	
	public void Show () {
		gameObject.SetActive(true);
		exit.SetActive(true);
		exitAnimation.DOPlay();
	}
	
	public void Hide () {
		exit.SetActive(false);
	}

	public void OnClickNext() {
        if (Config.EditLevelMode) {
            print(string.Format("__________________________________\n[EditMode] *** LEVEL {0} COMPLETE ****\n", levelId));
        } else {
            LevelManager.Inst.CheckAndGoToNextLevel();
        }
	}
}
