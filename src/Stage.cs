/// <summary>
/// A stage's id, alias and ExtraManager name, with a progress State that ReadState loads and Unlock
/// saves through PrefsManager; after ReadState, stage 1 never reads as Locked.
/// </summary>
public class Stage {

    public int id;
    public string alias;
    public string name;
    public State state;

    public Stage(int id, string alias) {
        this.id = id;
        this.alias = alias;
        name = Singleton< ExtraManager >.Inst.GetStageNameById(id);
    }

    /// <summary>
    /// Stage 1 opens on a fresh start.
    /// </summary>
    public void ReadState() {
        state = Singleton< PrefsManager >.Inst.GetStageState(this);

        if (id == 1 && state == State.Locked) state = State.Available;
    }

    public void Unlock() {
        state = State.Unlocked;
        Singleton< PrefsManager >.Inst.SetStageState(this, state);
    }
}
