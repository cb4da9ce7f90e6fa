/*
 * Per-level component that exposes inspector-wired events for awake, start, show, solved and
 * completed. It also offers small callbacks those events can target to drive the stage exit, stage
 * objects and inventory. In level edit mode, Start finds the stage object by name itself and then
 * fires onLevelShow at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelController : MonoBehaviour {
	
    public int levelId;
    
    /// <summary>
    /// Hidden from the inspector; the stage callbacks below dereference it, so it must be set
    /// before any of them fire.
    /// </summary>
    [HideInInspector] public StageController stageController;
    
    [Space(5)]
    [SerializeField] private EventTrigger.TriggerEvent onAwake = new EventTrigger.TriggerEvent();
	[SerializeField] private EventTrigger.TriggerEvent onStart = new EventTrigger.TriggerEvent();
    [SerializeField] private EventTrigger.TriggerEvent onLevelShow = new EventTrigger.TriggerEvent();
	[SerializeField] private EventTrigger.TriggerEvent onLevelSolved = new EventTrigger.TriggerEvent();
	[SerializeField] private EventTrigger.TriggerEvent onLevelCompleted = new EventTrigger.TriggerEvent();

    /* ----- */

    public void Awake () {
        onAwake.Invoke(null);
    }
    
    public void Start () {
        // The lookup runs before onStart, so start listeners can already use stageController. If
        // the stage object is missing, the error is logged and stageController keeps its previous
        // value.
        if (Config.EditLevelMode) {
            var stageName = ExtraManager.Inst.GetStageNameByLevelId(levelId);
            var stageObj = GameObject.Find(stageName);
            if (!stageObj) {
                Debug.LogErrorFormat("Stage object <b>{0}</b> for level <b>{1}</b> - not found!", stageName, levelId);
            } else {
                stageController = stageObj.GetComponent<StageController>();
            }
        }
        onStart.Invoke(null);
        
		if (Config.EditLevelMode) {
			OnLevelShowed();
		}
    }

    /* Callbacks */
    
    public void ExitSetKey (Entity key) {
        stageController.SetKeyForExit(key);
    }
    
    public void ExitEnableTrigger () {
        stageController.EnableExitTrigger();
    }
    
    public void ExitOpenDelayed (float delay) {
        // Cancelling first means repeated calls restart the countdown, so only the last delay
        // counts. For example, calls with 2 and then 1 second open the exit once, after 1 second.
        CancelInvoke("ExitOpen");
        Invoke("ExitOpen", delay);
	}
    
    public void ExitOpen () {
        stageController.OpenExit();
    }
    
    public void StageEnableObject (string name) {
        stageController.EnableObject(name);
    }
    
    public void StageDisableObject (string name) {
        stageController.DisableObject(name);
	}
    
    public void InventoryRemoveActiveItem () {
        GameManager.Inst.Inventory.RemoveActiveItem();
    }
    
    public bool InventoryIsFull () {
        return GameManager.Inst.Inventory.IsFull;
    }
	
	public void OnLevelShowed() {
		onLevelShow.Invoke(null);
	}
    
    public void OnLevelSolved() {
        onLevelSolved.Invoke(null);
    }
    
    public void OnLevelCompleted() {
        onLevelCompleted.Invoke(null);
    }
}
