/*
 * Builds the fixed list of five stages at startup and fixes up their unlock state. The number of
 * playable stages is the stage id of level Config.LevelsCount. Stages beyond it are marked Missed
 * with a replacement alias, and the rest read their saved state. In the same pass, the first
 * locked stage above 1 is unlocked when its checked level is completed, and each completed stage
 * gets its first level unlocked. Lookups map a level id to a stage id and index the array by id
 * minus one.
 */
using UnityEngine;


public class StagesManager : Singleton< StagesManager > {

    Stage[] stages;
    int stagesAvailableCount;

    readonly int stagesCount = 5;
    bool isNewStagesHasCheckedToUnlock;

    readonly static string[] stagesAliases =
    {
        "LONDON",
        "MADAGASKAR",
        "TOKYO",
        "NEW DELHI",
        "MEXICO"
    };

    public Stage[] Stages { get { return stages; } }

    void Awake() {
        stagesAvailableCount = Singleton< ExtraManager >.Inst.GetStageIdByLevelId(Config.LevelsCount);
        InitStages();
    }

    void InitStages() {

        stages = new Stage[stagesCount];
        
        for (int i = 1; i <= stagesCount; i++) {

            Stage stage = new Stage (i, stagesAliases[i-1]);

            if (i > stagesAvailableCount) {
                stage.state = State.Missed;
                stage.alias = "AFTER UPDATE!";
            } 
            else {
                stage.ReadState();
            }

            stages[i-1] = stage;

            // Only the first locked stage with an id above 1 is checked, even if it stays locked.
            // For stage 3, the level checked is (3-1)*10 = 20.
            if (!isNewStagesHasCheckedToUnlock) {
                if (stage.state == State.Locked && stage.id > 1) {
                    isNewStagesHasCheckedToUnlock = true;
                    
                    int firstLevelId = (stage.id-1) * 10;
                    Level firstLevel = Singleton< LevelManager >.Inst.GetLevel(firstLevelId);
                
                    if (firstLevel.state >= State.Completed) {    
                        stage.Unlock();
                        Log.tag("StagesManager", "New Stage ({0}) has been unlocked", stage.id);
                    }
                }
            }

            // StartStage ( 1-1, 2-1, 3-1 ... )
            if (stage.state >= State.Completed) {

                // Here stage 2 starts at level 11 and stage 3 at level 21.
                int firstLevelId = (stage.id-1) * 10 + 1;   // StartLevelId in Stage

                Level firstLevel = Singleton< LevelManager >.Inst.GetLevel(firstLevelId);

                if (firstLevel.state < State.Completed) {
                    
                    firstLevel.Unlock();

                    Log.tag("StagesManager", "FirstLevel ({0}) in Stage ({1}) has been unlocked", firstLevel.idStr, stage.id);
                }
            }
        }
    }

    public Stage GetStageByLevelId(int levelId) {
        int stageId = Singleton< ExtraManager >.Inst.GetStageIdByLevelId(levelId);
        return GetStage(stageId);
    }

    public Stage GetStage(int id) {
        
        // Ids run from 1 to the stage count, and an id above that returns null.
        if (id <= stages.Length) return stages[id-1];
        
        return null; 
    }
}
