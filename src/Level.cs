/// <summary>
/// Holds one level's id, display strings and stage, all looked up through ExtraManager when it is
/// built, plus its progress State; ReadState loads that state through PrefsManager, and Unlock and
/// Complete set it and write it back at once.
/// </summary>
public class Level {

    public int id;
    public string idStr;
    public string idShortStr;
    public string name;
    public int stageId;
    public State state;

    public Level(int id) {
        this.id = id;
        idStr = Singleton< ExtraManager >.Inst.GetLevelIdStrById(id);
        idShortStr = Singleton< ExtraManager >.Inst.GetShortLevelStrById(id);
        name = Singleton< ExtraManager >.Inst.GetLevelNameById(id);
        stageId = Singleton< ExtraManager >.Inst.GetStageIdByLevelId(id);
    }

    /// <summary>
    /// Levels past Config.LevelsCount are Missed; level 1 opens on a fresh start.
    /// </summary>
    public void ReadState() {
        if (id > Config.LevelsCount) {
            state = State.Missed;
            return;
        }

        state = Singleton< PrefsManager >.Inst.GetLevelState(this);

        // A fresh start (Locked) on level 1 becomes Available so the first level can be played;
        // this change is not written back.
        if (id == 1 && state == State.Locked) state = State.Available;
    }

    public void Unlock() {
        state = State.Unlocked;
        Singleton< PrefsManager >.Inst.SetLevelState(this, state);
    }

    public void Complete() {
        state = State.Completed;
        Singleton< PrefsManager >.Inst.SetLevelState(this, state);
    }
}
