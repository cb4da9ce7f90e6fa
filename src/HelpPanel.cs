/*
 * In-game help panel that is shown and hidden through its GameObject's active state. The skip
 * button logs the same analytics event as the game menu's skip, with a different source value,
 * then hides the panel and skips the level. The other buttons hide the panel or open external
 * social pages.
 */
using System.Collections.Generic;
using Analytics;
using UnityEngine;
using UnityEngine.UI;

public class HelpPanel : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsShowed()
    {
        return gameObject.activeSelf;
    }

    public void OnClickSkipButton()
    {
        MonoSingleton<Flurry>.Instance.LogEvent("GameScene_SkipButton", new Dictionary<string, string> { { "src", "GameHelpDialog" } });

        Hide();

        Singleton<LevelManager>.Inst.SkipLevel();
    }

    public void OnClickBackButton()
    {
        Hide();
    }

    public void OnClickFbButton()
    {
        Application.OpenURL("http://facebook.com/000000000000000");
    }

    public void OnClickVkButton()
    {
        Application.OpenURL("http://vk.com/public00000000");
    }

    public void OnClickGpButton()
    {
        Application.OpenURL("https://plus.google.com/000000000000000000000");
    }

    public void OnClickTwButton()
    {
        Application.OpenURL("https://twitter.com/intent/user?user_id=0000000000");
    }
}
