/*
 * Stores progress and settings in PlayerPrefs. Level and stage states are kept under each object's
 * name, next to the id of the level to continue from and a sound flag stored as 1 or 0.
 */
using UnityEngine;

public class PrefsManager : Singleton<PrefsManager>
{
	private readonly string continueLevelKey = "continue_level";
	private readonly string soundsKey = "s_sounds";

	public State GetStageState(Stage stage)
	{
		// A missing key yields 0, which is reported as Locked. Any other stored integer is cast
		// straight to State.
		int state = PlayerPrefs.GetInt(stage.name, 0);
		if (state == 0)
		{
			return State.Locked;
		}

		return (State) state;
	}

	public void SetStageState(Stage stage, State state)
	{
		PlayerPrefs.SetInt(stage.name, (int) state);
		Save();
	}

	public State GetLevelState(Level level)
	{
		int state = PlayerPrefs.GetInt(level.name, 0);
		if (state == 0)
		{
			return State.Locked;
		}

		return (State) state;
	}

	public void SetLevelState(Level level, State state)
	{
		PlayerPrefs.SetInt(level.name, (int) state);
		Save();
	}

	public int GetContinueLevelId()
	{
		return PlayerPrefs.GetInt(continueLevelKey, 1);
	}

	/// <summary>
	/// Unlike the state setters, this and SetSounds do not call Save, so the value is written
	/// whenever PlayerPrefs next saves.
	/// </summary>
	public void SetContinueLevelId(int id)
	{
		PlayerPrefs.SetInt(continueLevelKey, id);
	}

	public bool IsSoundsEnabled()
	{
		// Sound counts as enabled unless 0 was stored, since the default is 1.
		return PlayerPrefs.GetInt(soundsKey, 1) == 1;
	}

	public void SetSounds(bool value)
	{
		PlayerPrefs.SetInt(soundsKey, value ? 1 : 0);
	}

	public void Save()
	{
		PlayerPrefs.Save();
	}
}
