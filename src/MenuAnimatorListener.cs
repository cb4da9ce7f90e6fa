/*
 * Receives animation events. When the menu animation reaches the main menu or stages view, it
 * tells SceneManager that the other scene hid and then that this one showed.
 */
using Managers;
using UnityEngine;

public class MenuAnimatorListener : MonoBehaviour
{
    public void OnMainMenuSceneShowed()
    {
        Singleton<global::Managers.SceneManager>.Inst.OnSceneHided(typeof(StagesScene));
        Singleton<global::Managers.SceneManager>.Inst.OnSceneShowed(typeof(MainMenuScene));
    }

    public void OnStagesSceneShowed()
    {
        Singleton<global::Managers.SceneManager>.Inst.OnSceneHided(typeof(MainMenuScene));
        Singleton<global::Managers.SceneManager>.Inst.OnSceneShowed(typeof(StagesScene));
    }
}
