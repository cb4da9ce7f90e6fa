/*
 * Toggles, shows or hides the log panel object; this class only holds the FPS counter and log text
 * references.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPanel : MonoBehaviour {

    public GameObject fpsCounter;
    public GameObject logPanel;
    public Text logText;

    public void ToggleLog()
    {
        logPanel.SetActive(!logPanel.activeSelf);
    }

    public void ShowLog()
    {
        logPanel.SetActive(true);
    }

    public void HideLog()
    {
        logPanel.SetActive(false);
    }
}
