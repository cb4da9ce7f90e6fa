/*
 * Caches prefabs loaded from Resources, grouped by stage id, so LevelManager can instantiate a
 * level without waiting. LoadLevelSmart runs one load at a time through the isLoading flag. It
 * drops every cached stage except the target's and unloads unused assets, loads the stage prefab
 * and the shared exit prefab if that stage is missing, then loads the level prefab into the
 * stage's entry before calling back. GetStageAndLevelPrefabs reports a level as ready only when
 * both its stage and its own prefab are cached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelResourcesManager : Singleton<LevelResourcesManager>
{
	/// <summary>
	/// The cached prefabs of one stage, with level prefabs keyed by level id. AddLevelPrefab
	/// overwrites an existing entry.
	/// </summary>
	public class StagePrefabs
	{
		public int stageId;
		public Dictionary<int, GameObject> levelPrefabs; // <levelId; Prefab>
		public GameObject stagePrefab;
		public GameObject exitPrefab;

		public StagePrefabs(int stageId)
		{
			this.stageId = stageId;
			this.levelPrefabs = new Dictionary<int, GameObject>();
		}

		public void AddLevelPrefab(int id, GameObject levelPrefab)
		{
			levelPrefabs[id] = levelPrefab;
		}

		public GameObject GetLevelPrefab(int levelId)
		{
			GameObject value;
			return levelPrefabs.TryGetValue(levelId, out value) ? value : null;
		}

		/// <summary>
		/// Sets the dictionary to null, so the instance cannot take new level prefabs afterwards.
		/// UnloadStagesExceptId removes it from the cache right after calling this.
		/// </summary>
		public void Clear()
		{
			Log.tag("LevelResourcesManager", "Clear StagePrefabs | stageId: {0}", stageId);

			levelPrefabs.Clear();
			levelPrefabs = null;

			stagePrefab = null;
			exitPrefab = null;
		}
	}

	private Dictionary<int, StagePrefabs> stagesPrefabs;
	/// <summary>
	/// Loaded once and shared by every StagePrefabs entry.
	/// </summary>
	private GameObject exitPrefab;
	private bool isLoading;

	public void Awake()
	{
		stagesPrefabs = new Dictionary<int, StagePrefabs>();
	}

	public bool IsStageAndLevelPrefabsLoaded(Level level)
	{
		return GetStageAndLevelPrefabs(level) != null;
	}

	public StagePrefabs GetStageAndLevelPrefabs(Level level)
	{
		if (stagesPrefabs.ContainsKey(level.stageId) && stagesPrefabs[level.stageId].GetLevelPrefab(level.id) != null)
		{
			return stagesPrefabs[level.stageId];
		}

		return null;
	}

	/// <summary>
	/// Loads the level smart.
	/// 1. Loads needed [Stage]
	/// 2. Loads needed [Level]
	/// </summary>
	/// <returns>The level smart.</returns>
	/// <param name="targetLevel">Target level.</param>
	public IEnumerator LoadLevelSmart(Level targetLevel, System.Action callback = null)
	{
		// A second request waits here frame by frame until the running load clears the flag.
		while (isLoading)
		{
			yield return null;
		}

		isLoading = true;

		// 0 - unload unneeded
		yield return UnloadStagesExceptId(targetLevel.stageId);

		// 1 - load Stage prefabs
		if (!stagesPrefabs.ContainsKey(targetLevel.stageId))
		{
			PrintOrderLog(0);
			yield return StartCoroutine(LoadStage(targetLevel.stageId));

			PrintOrderLog(3);
		}

		// 2 - load Level prefabs
		PrintOrderLog(4);
		// Present here because either it was cached or LoadStage has just added it.
		var stagePrefabs = stagesPrefabs[targetLevel.stageId];
		var levelPrefab = stagePrefabs.GetLevelPrefab(targetLevel.id);
		if (levelPrefab == null)
		{
			PrintOrderLog(5);

			// Load Level...
			yield return StartCoroutine(LoadLevel(targetLevel, (levelPrefabValue) =>
			{
				levelPrefab = levelPrefabValue;
			}));

			PrintOrderLog(6);
			// A null asset from a wrong path is stored as well, and GetStageAndLevelPrefabs keeps
			// reporting that level as not loaded; a later request stores over it.
			stagePrefabs.AddLevelPrefab(targetLevel.id, levelPrefab);
		}

		// 3 - All is loaded!
		PrintOrderLog(7);
		if (callback != null)
		{
			callback();
		}

		// Wait untill objects not instantiated
		yield return null;
		// The flag stays set until the end of the frame after the callback, so a waiting request
		// resumes no earlier.
		yield return new WaitForEndOfFrame();

		isLoading = false;
	}

	private IEnumerator LoadLevel(Level targetLevel, System.Action<GameObject> result)
	{
		// Load Level  Resource
		string levelPrefabPath = string.Format("Levels/{0}", targetLevel.name);
		// The level prefab path is "Levels/" plus the level's name.
		var levelPrefabRequest = Resources.LoadAsync<GameObject>(levelPrefabPath);
		yield return levelPrefabRequest;

		var levelPrefab = (GameObject)levelPrefabRequest.asset;

		// Send objects
		result(levelPrefab);
		yield return true;
	}

	/// <summary>
	/// Builds a stage entry and adds it with Dictionary.Add, which throws if the id is already
	/// cached. It must only run when LoadLevelSmart found the stage missing.
	/// </summary>
	private IEnumerator LoadStage(int stageId)
	{
		// Prepare Object
		StagePrefabs stagePrefabs = new StagePrefabs(stageId);

		// Load Stage
		string stagePrefabPath = string.Format("Stages/{0}", Singleton<ExtraManager>.Inst.GetStageNameById(stageId));

		PrintOrderLog(1);
		var stageObjectRequest = Resources.LoadAsync<GameObject>(stagePrefabPath);
		yield return stageObjectRequest;

		PrintOrderLog(2);
		stagePrefabs.stagePrefab = (GameObject)stageObjectRequest.asset;

		// Load common Exit object if not loaded
		if (!exitPrefab)
		{
			// Unity's object truth test above also treats a destroyed exit prefab as missing,
			// which triggers this reload.
			string exitPrefabPath = "ExitObject";
			var exitObjectRequest = Resources.LoadAsync<GameObject>(exitPrefabPath);
			yield return exitObjectRequest;

			exitPrefab = (GameObject)exitObjectRequest.asset;
		}
		// assign Exit object
		stagePrefabs.exitPrefab = exitPrefab;

		// add to cache
		stagesPrefabs.Add(stageId, stagePrefabs);

		yield return true;
	}

	public IEnumerator UnloadStagesExceptId(int exceptStageId)
	{
		bool markToUnload = false;
		// Only stage ids 1 to 5 are scanned. With target 3 and stages 2 and 3 cached, stage 2 is
		// cleared and removed, and assets are unloaded.
		for (int stageId = 1; stageId <= 5; stageId++)
		{
			if (stageId != exceptStageId)
			{
				if (stagesPrefabs.ContainsKey(stageId))
				{
					stagesPrefabs[stageId].Clear();
					stagesPrefabs.Remove(stageId);

					markToUnload = true;
				}
			}
		}

		if (markToUnload)
		{
			yield return StartCoroutine(UnloadUnusedResources());
		}

		yield return true;
	}

	public IEnumerator UnloadUnusedResources()
	{
		AsyncOperation operation = Resources.UnloadUnusedAssets();

		// Polls the unload operation once per frame until it finishes.
		while (!operation.isDone)
		{
			yield return null;
		}
	}

	private void PrintOrderLog(int orderNumber)
	{
	}
}
