using UnityEngine;

/// <summary>
/// Base of the GUI scenes. Show and hide animations end in OnSceneShowed / OnSceneHided, which
/// report to Managers.SceneManager; it then runs OnShowed / OnHided once and turns input back on.
/// </summary>
public class Scene : MonoBehaviour {

    /// <summary>
    /// Whether the scene takes touches.
    /// </summary>
    public bool Touchable {
        get { return GetComponent< CanvasGroup >().blocksRaycasts; }
        set { GetComponent< CanvasGroup >().blocksRaycasts = value; }
    }

    public virtual void Show() { }
    public virtual void Hide() { }
    public virtual void OnShowed() { }
    public virtual void OnHided() { }
    public virtual void OnBackButtonPressed() { }

    public void OnSceneShowed() {
        Managers.SceneManager.Inst.OnSceneShowed(GetType());
    }

    public void OnSceneHided() {
        Managers.SceneManager.Inst.OnSceneHided(GetType());
    }
}
