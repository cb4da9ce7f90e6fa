/*
 * Exit dialog that shows and hides its GameObject and quits the application from the exit button.
 * Four buttons open social pages through web URLs, and two open store pages through a market: URI
 * that Application.OpenURL passes to the platform. The back button only hides the dialog.
 */
using UnityEngine;

public class ExitDialog : MonoBehaviour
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

    public void OnClickExitButton()
    {
        // Application.Quit is ignored when the game runs in the editor.
        Application.Quit();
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

    public void OnClickDS1Button()
    {
        Application.OpenURL("market://details?id=com.norvaren.doorsseasons.part1");
    }

    public void OnClickDS2Button()
    {
        Application.OpenURL("market://details?id=com.norvaren.doorsseasons.part2");
    }
}
