/*
 * Slide-in game menu driven by a DOTweenAnimation with Show and Hide clips. coverTrigger is on
 * while a clip runs, and while it is on, Toggle and CheckForHide do nothing. OnShowed and OnHided,
 * called at the end of the clips, turn it off and record the new isShowed state. closeTrigger is
 * on only while the menu is opening or open. Each menu button hides the menu and then restarts the
 * level, skips it after logging an analytics event, or goes back to the levels scene.
 */
using System.Collections.Generic;
using Analytics;
using DG.Tweening;
using Managers;
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour
{
    public GameObject closeTrigger;
    public GameObject coverTrigger;
    public DOTweenAnimation animation;

    public Text levelNumber;

    private bool isShowed;

    public bool IsShowed
    {
        get { return isShowed; }
    }

    public bool IsAction
    {
        get { return coverTrigger.activeSelf; }
    }

    public void Toggle()
    {
        if (!IsAction)
        {
            if (isShowed)
                Hide();
            else
                Show();
        }
    }

    public void Show()
    {
        closeTrigger.SetActive(true);
        coverTrigger.SetActive(true);

        // Rewinding first makes Show play from its start, even if an earlier run stopped partway.
        animation.DORewind();
        animation.DOPlayById("Show");
    }

    public void Hide()
    {
        closeTrigger.SetActive(false);
        coverTrigger.SetActive(true);

        animation.DOPlayById("Hide");
    }

    public void OnShowed()
    {
        isShowed = true;
        coverTrigger.SetActive(false);
    }

    public void OnHided()
    {
        isShowed = false;
        coverTrigger.SetActive(false);
    }

    public void SetLevelNumber(string levelId)
	{
		// Inserts a space after the first character, so "12" becomes "1 2". A null or empty id
		// throws.
		levelNumber.text = levelId.Insert(1, " ");
	}

    public void CheckForHide()
    {
        if (IsShowed && !IsAction)
            Hide();
    }

    public void OnClickMenuButton()
    {
        Toggle();
    }

    public void OnClickRestartButton()
    {
        Hide();

        Singleton<LevelManager>.Inst.RestartLevel();
    }

    public void OnClickSkipButton()
    {
        MonoSingleton<Flurry>.Instance.LogEvent("GameScene_SkipButton", new Dictionary<string, string> { { "src", "GameMenu" } });

        Hide();

        Singleton<LevelManager>.Inst.SkipLevel();
    }

    public void OnClickHomeButton()
    {
        Hide();

        Singleton<global::Managers.SceneManager>.Inst.ChangeScene(typeof(LevelsScene));
    }
}
