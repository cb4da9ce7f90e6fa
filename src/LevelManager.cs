/*
 * Keeps the 50 Level records and the scene objects of the level being played, and moves the player
 * between levels. Awake builds the records from saved state. LoadLevel gets prefabs from
 * LevelResourcesManager, loading them behind a loading panel when they are not cached, and
 * CreateAndSetLevel instantiates and wires them into a LevelObjects group that becomes
 * curLevelObjects. GoToNextLevelForced parks the old group in prevLevelObjects and places the new
 * one beside it, and OnLevelShowed later destroys the old group and saves the continue id.
 * Completing or skipping a level unlocks the next level and stages through StagesManager, with
 * ads, rate-us dialogs and Flurry events on the way.
 */
using System.Collections.Generic;
using Managers;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : Singleton<LevelManager>
{
	public Level[] Levels
	{
		get { return levels; }
	}

	/// <summary>
	/// Returns null while no level objects exist, for example after DestroyCurLevel.
	/// </summary>
	public LevelController LevelController
	{
		get { return curLevelObjects != null ? curLevelObjects.levelController : null; }
	}

	public StageController StageController
	{
		get { return curLevelObjects != null ? curLevelObjects.stageController : null; }
	}

	public Level CurLevel
	{
		get { return curLevel; }
	}

	/// <summary>
	/// Size of the levels array, so ids run from 1 to 50; CheckAndGoToNextLevel also compares
	/// against it to detect the final level.
	/// </summary>
	private const int levelsCount = 50;

	private Level[] levels;
	private Level curLevel;

	// Обертка для уровней
	private LevelObjects curLevelObjects;
	private LevelObjects prevLevelObjects;

	/// <summary>
	/// Set only when CheckAndGoToNextLevel got an interstitial shown, so that
	/// OnInterstitialAdsClosed advances exactly once for it.
	/// </summary>
	private bool isInterstitialAdsShowed;
	/// <summary>
	/// Makes InitLevels examine only the first locked level above id 1 and ignore every later one.
	/// </summary>
	private bool isNewLevelsHasCheckedToUnlock;

	/// <summary>
	/// Groups the three controllers with the container GameObject that is their common parent, so
	/// one Destroy of the container removes the whole level.
	/// </summary>
	public class LevelObjects
	{
		public LevelController levelController;
		public StageController stageController;
		public ExitController exitController;
		public GameObject container;

		public LevelObjects(LevelController levelController, StageController stageController, ExitController exitController, GameObject container)
		{
			this.levelController = levelController;
			this.stageController = stageController;
			this.exitController = exitController;
			this.container = container;
		}
	}

	public void Awake()
	{
		InitLevels();
	}

	/// <summary>
	/// Levels are created in id order and read their saved state. The first locked level with id
	/// above 1 is unlocked if its predecessor is at least Passed. This repairs a save where a level
	/// was passed but the next one never got unlocked.
	/// </summary>
	private void InitLevels()
	{
		levels = new Level[levelsCount];
		for (int i = 0; i < levelsCount; i++)
		{
			var index = i + 1;
			var level = new Level(index);
			level.ReadState();

			levels[i] = level;

			if (!isNewLevelsHasCheckedToUnlock)
			{
				if (level.state == State.Locked && level.id > 1)
				{
					isNewLevelsHasCheckedToUnlock = true;

					// Safe here because index id-2 was filled earlier in this same loop.
					Level prevLevel = GetLevel(level.id - 1);
					if (prevLevel.state >= State.Passed)
					{
						level.Unlock();

						Log.tag("LevelManager", "New Level ({0}) has been unlocked", level.idStr);
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps id n to index n-1, so id 1 gives levels[0]. Returns null only when the id exceeds
	/// Config.LevelsCount.
	/// </summary>
	public Level GetLevel(int id)
	{
		if (id > Config.LevelsCount)
		{
			return null;
		}

		return levels[id - 1];
	}

	/// <summary>
	/// Играем когда новый уровень появился на экране
	/// </summary>
	public void OnLevelShowed(bool workWithResources)
	{
		// When false, the previous level's objects stay alive and prevLevelObjects is kept.
		if (workWithResources)
		{
			if (prevLevelObjects != null)
			{
				DestroyPrevLevel();
			}
		}

		// Update prefs
		Singleton<PrefsManager>.Inst.SetContinueLevelId(curLevel.id);

		// Update GUI
		Singleton<GameManager>.Inst.gui.stages.SetCurrentStage(curLevel.stageId);
		Singleton<GameManager>.Inst.gui.levels.SetCurrentStage(curLevel.stageId);

		// Update GameController
		curLevelObjects.levelController.OnLevelShowed();
	}

	/// <summary>
	/// Always ends the timed PlayLevel event and logs completion. Unlocking happens only the first
	/// time the level reaches Completed.
	/// </summary>
	public void OnLevelCompleted()
	{
		curLevelObjects.levelController.OnLevelCompleted();

		string id = curLevel != null ? curLevel.idShortStr : "null";
		Analytics.MonoSingleton<Analytics.Flurry>.Instance.EndLogEvent("PlayLevel_" + id);

		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("CompleteLevel", new System.Collections.Generic.Dictionary<string, string>
		{
			{"id", id}
		});

		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("EndLevel", new System.Collections.Generic.Dictionary<string, string>
		{
			{"id", id}
		});

		if (curLevel.state != State.Completed)
		{
			curLevel.Complete();

			// ————— UNLOCK NEW LEVELS and STAGES —————
			Level unlockLevel = GetLevel(curLevel.id + 1);
			if (unlockLevel != null)
			{
				if (unlockLevel.state < State.Unlocked)
				{
					unlockLevel.Unlock();
				}

				// unlock stage for next level
				if (curLevel.id % 10 == 0)
				{
					// With curLevel 10, unlockLevel is 11, and the stage that owns level 11 is
					// opened.
					Stage unlockStage = Singleton<StagesManager>.Inst.GetStageByLevelId(unlockLevel.id);
					if (unlockStage.state < State.Unlocked)
					{
						unlockStage.Unlock();
					}
				}
				// unlock next Stage when *9 Level is completed
				if ((curLevel.id + 1) % 10 == 0)
				{
					// With curLevel 9, this fetches level 11. If its stage was still locked, both
					// that stage and level 11 are opened, one level ahead of normal progress.
					Level unlockNextLevel = GetLevel(curLevel.id + 2);
					if (unlockNextLevel != null)
					{
						Stage unlockNextStage = Singleton<StagesManager>.Inst.GetStageByLevelId(unlockNextLevel.id);

						if (unlockNextStage.state < State.Unlocked)
						{
							Log.tag("LevelManager", "Unlock next Stage ({0}) when Level *9 ({1}) is completed", unlockNextStage.id, curLevel.idStr);

							unlockNextStage.Unlock();

							if (unlockNextLevel.state < State.Unlocked)
							{
								unlockNextLevel.Unlock();
							}
						}
					}
				}
			}

		}
	}

	/// <summary>
	/// A locked next level needs a rewarded video. An already unlocked next level, or no next
	/// level, goes through the normal advance path.
	/// </summary>
	public void SkipLevel()
	{
		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("DialogGameHelp_SkipButton", new System.Collections.Generic.Dictionary<string, string>
		{
			{"src", curLevel.name}
		});

		Level nextLevel = GetLevel(curLevel.id + 1);
		if (nextLevel != null && nextLevel.state < State.Unlocked)
		{
			// SHOW ADS TO UNLOCK
			if (IsAdsToSkipLevelAvailable())
			{
				Singleton<DialogManager>.Inst.ShowDialog(
					"Watch a Video?",
					"After watching the video - will be open the next level",
					ShowAdsToSkipLevel
				);
			} 
			else 
			{
				Singleton<DialogManager>.Inst.ShowDialog(
					"Video Ads is not available!",
					"Please try again later or check your internet connection"
				);
			}
		}
		else
		{
			CheckAndGoToNextLevel();
		}

		Singleton<GameManager>.Inst.gui.gameGuiPanel.gameMenu.CheckForHide();
	}

	/// <summary>
	/// When no rewarded video is ready, this starts a fetch so that a later call can return true.
	/// The current call still returns false.
	/// </summary>
	public bool IsAdsToSkipLevelAvailable()
	{
		if (Singleton<AdsManager>.Inst.IsAdAvailable(AdType.RewardedVideo))
		{
			return true;
		}

		Singleton<AdsManager>.Inst.FetchAd(AdType.RewardedVideo);

		return false;
	}

	public void ShowAdsToSkipLevel()
	{
		Singleton<AdsManager>.Inst.ShowAd(AdType.RewardedVideo);
	}

	/// <summary>
	/// Advances only when success is true, so a video closed early leaves the player on the current
	/// level.
	/// </summary>
	public void OnRewardedVideoAdsClosed(bool success)
	{
		Log.tag("LevelManager", "OnRewardedVideoAdsComplete: {0}", success);

		if (success)
		{
			GoToNextLevelForced();
		}
	}

	public void OnInterstitialAdsClosed()
	{
		Log.tag("LevelManager", "OnInterstitialAdsClosed");

		// Ignores closes of interstitials that CheckAndGoToNextLevel did not show. Clearing the
		// flag first stops a repeated close from advancing twice.
		if (isInterstitialAdsShowed)
		{
			isInterstitialAdsShowed = false;
			GoToNextLevelForced();
		}
	}

	public void RestartLevel()
	{
		if (curLevel != null)
		{
			// The reference is taken before DestroyCurLevel nulls curLevel. CreateAndSetLevel
			// reads prefabs without loading, so the level's prefabs must still be cached.
			Level level = curLevel;
			DestroyCurLevel();
			CreateAndSetLevel(level);

			// Update GUI
			Singleton<GameManager>.Inst.gui.gameScene.Restart();
		}
	}

	public void CheckAndGoToNextLevel()
	{
		Level level = GetLevel(curLevel.id + 1);
		if (level != null)
		{
			isInterstitialAdsShowed = false;
			// Interstitials are tried after levels 8, 12, 16 and so on. If ShowAd returns true,
			// the advance waits for OnInterstitialAdsClosed.
			if (curLevel.id > 6 && curLevel.id % 4 == 0)
			{
				isInterstitialAdsShowed = Singleton<AdsManager>.Inst.ShowAd(AdType.Interstitial);
			}

			if (!isInterstitialAdsShowed)
			{
				// The rate-us dialog appears after levels 11 and 31, and the level change still
				// follows it.
				if (curLevel.id == 11 || curLevel.id == 31)
				{
					Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("DialogRateUs_Show", new System.Collections.Generic.Dictionary<string, string>
					{
						{"src", curLevel.name}
					});
					Singleton<DialogManager>.Inst.ShowRateUsDialog();
				}

				GoToNextLevelForced();
			}
		}
		else
		{
			// The level is Completed - the last level of the game - TheEnd
			if (curLevel.id == levelsCount)
			{
				// Reached only when GetLevel returned null. The dialog appears only if the current
				// level is level 50, and the scene then switches to LevelsScene.
				Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("DialogRateUs_Show", new System.Collections.Generic.Dictionary<string, string>
				{
					{"src", curLevel.name}
				});
				Singleton<DialogManager>.Inst.ShowRateUsDialog();
			}

			Singleton<Managers.SceneManager>.Inst.ChangeScene(typeof(LevelsScene));
		}
	}

	public void GoToNextLevelForced()
	{
		// Assumes a next level exists, since level is dereferenced without a null check. The
		// unlock steps below mirror OnLevelCompleted.
		Level level = GetLevel(curLevel.id + 1);

		// Unlock next level for skipped level even when it's locked
		if (level.state < State.Unlocked)
		{
			level.Unlock();
		}

		// open current Stage for next level if this level is first in Stage
		if (curLevel.id % 10 == 0)
		{
			Stage nextStage = Singleton<StagesManager>.Inst.GetStageByLevelId(level.id);
			if (nextStage.state < State.Unlocked)
			{
				nextStage.Unlock();
			}
		}

		// unlock next Stage when *9 Level is skipped
		if ((curLevel.id + 1) % 10 == 0)
		{
			Level unlockNextLevel = GetLevel(curLevel.id + 2);
			if (unlockNextLevel != null)
			{
				Stage unlockNextStage = Singleton<StagesManager>.Inst.GetStageByLevelId(unlockNextLevel.id);

				if (unlockNextStage.state < State.Unlocked)
				{
					Log.tag("LevelManager", "Unlock next Stage ({0}) when Level *9 ({1}) is Skipped", unlockNextStage.id, curLevel.idStr);

					unlockNextStage.Unlock();

					if (unlockNextLevel.state < State.Unlocked)
					{
						unlockNextLevel.Unlock();
					}
				}
			}
		}

		// The old container goes to x -650 and the new container is created at the panel's origin.
		// Both share levelPanel, so the new level sits 650 units to the right of the old one until
		// gameScene.ChangeLevel runs.
		Singleton<GameManager>.Inst.gui.gameScene.levelPanel.anchoredPosition = new Vector2(650, 125);

		// Двигаем назад старый уровень
		((RectTransform)curLevelObjects.container.transform).anchoredPosition = new Vector2(-650, 0);

		// The inventory is cleared before the old group is stored and the new level loads.
		ResetGameObjects();

		// Запоминаем старый уровень, чтобы выполнить его уничтожение при появлении нового уровня
		prevLevelObjects = curLevelObjects;

		// Двигаем новый уровень на старое место
		LoadLevel(level, () =>
		{
			Singleton<GameManager>.Inst.gui.gameScene.ChangeLevel();
		});

		SFXManager.Inst.PlayLevelChange();
	}

	/// <summary>
	/// Only fills the resource cache and creates no objects. An unknown id just logs a warning.
	/// </summary>
	public void PreloadLevel(int levelId)
	{
		Level level = GetLevel(levelId);
		if (level != null)
		{
			StartCoroutine(Singleton<LevelResourcesManager>.Inst.LoadLevelSmart(level));
		}
		else
		{
			Log.warning(string.Format("[LevelManager] PreloadLevel: {0} - is NULL!", levelId));
		}
	}

	public void LoadLevel(int levelId, System.Action callback = null)
	{
		LoadLevel(GetLevel(levelId), callback);
	}

	/// <summary>
	/// On a cache hit, objects are created and the callback runs in the same call. Otherwise both
	/// happen after the coroutine finishes loading.
	/// </summary>
	public void LoadLevel(Level level, System.Action callback = null)
	{
		bool isPrefabsLoaded = Singleton<LevelResourcesManager>.Inst.IsStageAndLevelPrefabsLoaded(level);
		if (isPrefabsLoaded)
		{
			CreateAndSetLevel(level);

			if (callback != null)
			{
				callback();

				Log.tag("LevelManager", "Callback() on LoadLevel complete (from loading... state) | Level: {0}", level.id);	
			}

			return;
		}

		 // Show Loading
		Singleton<GameManager>.Inst.gui.loadingPanel.Show();

		// The loading panel is hidden only inside this callback, after the objects exist.
		StartCoroutine(Singleton<LevelResourcesManager>.Inst.LoadLevelSmart(level, () =>
		{
			CreateAndSetLevel(level);

			Singleton<GameManager>.Inst.gui.loadingPanel.Hide();

			if (callback != null)
			{
				callback();

				Log.tag("LevelManager", "Callback() on LoadLevel complete (from loaded state) | Level: {0}", level.id);
			}
		}));
	}

	// Инициализация обьектов уровня
	private void CreateAndSetLevel(Level targetLevel)
	{
		// Builds the hierarchy container → stage → level and container → exit. Passing false to
		// SetParent keeps each prefab's local layout instead of its world position.
		Log.tag("LevelManager", "CreateAndSetLevel() Begin; level: {0}", targetLevel.idStr);

		var stagePrefabs = Singleton<LevelResourcesManager>.Inst.GetStageAndLevelPrefabs(targetLevel);

		var exitObject = Object.Instantiate(stagePrefabs.exitPrefab);
		var stageObject = Object.Instantiate(stagePrefabs.stagePrefab);
		var levelObject = Object.Instantiate(stagePrefabs.GetLevelPrefab(targetLevel.id));

		// remove '(Clone)' string
		exitObject.name = stagePrefabs.exitPrefab.name;
		// The level prefab is fetched by id a second time to copy its name.
		stageObject.name = stagePrefabs.stagePrefab.name;
		levelObject.name = stagePrefabs.GetLevelPrefab(targetLevel.id).name;

		// parent of all level objects
		var levelPanel = Singleton<GameManager>.Inst.gui.gameScene.levelPanel.transform;

		// level container
		var levelContainer = new GameObject(levelObject.name, typeof(RectTransform)).transform;
		// The new container gets a RectTransform at the panel's origin, which GoToNextLevelForced
		// relies on when it offsets the old one.
		levelContainer.SetParent(levelPanel, false);

		stageObject.transform.SetParent(levelContainer, false);
		exitObject.transform.SetParent(levelContainer, false);
		levelObject.transform.SetParent(stageObject.transform, false);

		curLevelObjects = InitLevelObjects(levelObject, stageObject, exitObject, levelContainer.gameObject);

		// curLevel is taken from the levels array, so it is always the shared record even if
		// targetLevel is another instance with the same id.
		curLevel = GetLevel(targetLevel.id);
		Singleton<GameManager>.Inst.gui.gameGuiPanel.gameMenu.SetLevelNumber(curLevel.idShortStr);

		Singleton<GameManager>.Inst.imageMaterialHack.UpdateImagesInParent(exitObject);
		Singleton<GameManager>.Inst.imageMaterialHack.UpdateImagesInParent(stageObject);
		Singleton<GameManager>.Inst.imageMaterialHack.UpdateImagesInParent(levelObject);

		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("PlayLevel", new System.Collections.Generic.Dictionary<string, string>
		{
			{"id", curLevel.idShortStr}
		});
		// The timed event started here is ended in OnLevelCompleted or DestroyLevel, using the
		// short id of the level concerned.
		Analytics.MonoSingleton<Analytics.Flurry>.Instance.BeginLogEvent("PlayLevel_" + curLevel.idShortStr);
	}

	/// <summary>
	/// Each prefab must carry its controller component, or the wiring below fails. The controllers
	/// get references to each other, the exit copies the level id, and the exit starts hidden.
	/// </summary>
	private LevelObjects InitLevelObjects(GameObject level, GameObject stage, GameObject exit, GameObject container)
	{
		LevelController levelController = level.GetComponent<LevelController>();
		StageController stageController = stage.GetComponent<StageController>();
		ExitController exitController = exit.GetComponent<ExitController>();

		levelController.stageController = stageController;
		stageController.levelController = levelController;
		stageController.exitController = exitController;

		exitController.levelId = levelController.levelId;

		level.SetActive(true);
		stage.SetActive(true);
		exitController.Hide();

		return new LevelObjects(levelController, stageController, exitController, container);
	}

	public void DestroyPrevLevel()
	{
		DestroyLevel(prevLevelObjects);
		prevLevelObjects = null;
	}

	/// <summary>
	/// Clearing curLevel too makes CurLevel, LevelController and StageController report null until
	/// a level is created again.
	/// </summary>
	public void DestroyCurLevel()
	{
		DestroyLevel(curLevelObjects);
		curLevelObjects = null;
		curLevel = null;
	}

	/// <summary>
	/// The analytics id comes from the destroyed level's controller.
	/// </summary>
	public void DestroyLevel(LevelObjects levelObjects)
	{
		string id = Singleton<ExtraManager>.Inst.GetShortLevelStrById(levelObjects.levelController.levelId);
		Analytics.MonoSingleton<Analytics.Flurry>.Instance.EndLogEvent("PlayLevel_" + id);

		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("DestroyLevel", new System.Collections.Generic.Dictionary<string, string>
		{
			{"id", id}
		});

		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("EndLevel", new System.Collections.Generic.Dictionary<string, string>
		{
			{"id", id}
		});

		// Destroying the container also destroys the stage, exit and level objects parented under
		// it.
		ResetGameObjects();

		DestroyLevelContainer(levelObjects.container);
	}

	public void DestroyLevelContainer(GameObject levelContainer)
	{
		Object.DestroyObject(levelContainer);
	}

	private void ResetGameObjects()
	{
		Singleton<GameManager>.Inst.Inventory.Reset();
	}

	/// <summary>
	/// Gathers each given transform and its direct children into a list first, then reparents them.
	/// Reparenting while enumerating a transform would change the collection being walked; deeper
	/// descendants move along with their parents.
	/// </summary>
	private void CombineToParent(Transform parent, params Transform[] children)
	{
		List<Transform> transforms = new List<Transform>();

		foreach (var child in children)
		{
			AddChildrenToList(transforms, child);
		}

		foreach (var t in transforms)
		{
			t.SetParent(parent, false);
		}
	}

	private void AddChildrenToList(List<Transform> list, Transform parent)
	{
		list.Add(parent);

		foreach (Transform child in parent)
		{
			list.Add(child);
		}
	}
}
