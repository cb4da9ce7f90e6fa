/*
 * Stage button whose Refresh swaps the sprite and the locked or missed overlays to match its
 * stage's state. It does this work only when the state changed since the last refresh. A click
 * forwards the stage id to the stages screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageButton : MonoBehaviour {
	public Stage stage;
	
    [Space(5)]
    [SerializeField] private Image image;
    /// <summary>
    /// Captured in Awake and restored for locked and available stages.
    /// </summary>
    private Sprite defSprite;
    
    [SerializeField] private Sprite missedSprite;
    
    [SerializeField] private GameObject lockedImage;
    [SerializeField] private GameObject missedImage;
    
    /// <summary>
    /// Nullable, so the first Refresh always sees a change and applies the visuals.
    /// </summary>
    private State? prevState;

    /* ----- */
    
    public void Awake() {
        defSprite = image.sprite;
    }
    
    public void Refresh() {
        if (stage == null) {
            return;
        }
        if (stage.state != prevState) {
            prevState = stage.state;
            switch (stage.state) {
                case State.Missed:
                    if (image.sprite != missedSprite) {
                        image.sprite = missedSprite;
                        // SetNativeSize runs only when the sprite actually changes, resizing the
                        // image to that sprite.
                        image.SetNativeSize();
                    }
                    if (lockedImage.activeSelf) { lockedImage.SetActive(false); }
                    if (!missedImage.activeSelf) { missedImage.SetActive(true); }
                    break;
                case State.Locked:
                    if (image.sprite != defSprite) {
                        image.sprite = defSprite;
                        image.SetNativeSize();
                    }
                    if (!lockedImage.activeSelf) { lockedImage.SetActive(true); }
                    if (missedImage.activeSelf) { missedImage.SetActive(false); }
                    break;
                case State.Available:
                    if (image.sprite != defSprite) {
                        image.sprite = defSprite;
                        image.SetNativeSize();
                    }
                    if (lockedImage.activeSelf) { lockedImage.SetActive(false); }
                    if (missedImage.activeSelf) { missedImage.SetActive(false); }
                    break;
                // Completed records the state but leaves the current visuals untouched.
                case State.Completed:
                    break;
            }
        }
    }
    
    public void OnClick () {
        GameManager.Inst.gui.stages.OnClickStage(stage.id);
    }
}
