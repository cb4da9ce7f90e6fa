/*
 * Level-select button that mirrors a Level's state and id. Refresh changes the sprite, offset and
 * native size only when the state differs from the last one applied, and the label only when the
 * id changes, so repeated calls do little work. A click passes the level to the levels scene
 * through GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public Image image;
    public Text levelIdLabel;

    public Sprite missedSprite;
    public Sprite lockedSprite;
    public Sprite availableSprite;
    public Sprite completedSprite;

    public Vector2 offsetLocked;
    public Vector2 offsetCompleted;

    /// <summary>
    /// Nullable so the first Refresh always applies the state. -1 does the same for the id, as long
    /// as no level has id -1.
    /// </summary>
    private State? prevLevelState;
    private int prevLevelId = -1;

    private Level level;

    public void SetLevel(Level level)
    {
        this.level = level;
    }

    public void Refresh()
    {
        if (level.state != prevLevelState)
        {
            prevLevelState = level.state;

            switch (level.state)
            {
                case State.Missed:
                    // Missed and Available sit at zero offset, while Locked and Completed use
                    // their inspector offsets.
                    image.sprite = missedSprite;
                    ((RectTransform)image.transform).anchoredPosition = Vector2.zero;
                    break;
                case State.Locked:
                    image.sprite = lockedSprite;
                    ((RectTransform)image.transform).anchoredPosition = offsetLocked;
                    break;
                case State.Available:
                    image.sprite = availableSprite;
                    ((RectTransform)image.transform).anchoredPosition = Vector2.zero;
                    break;
                case State.Completed:
                    image.sprite = completedSprite;
                    ((RectTransform)image.transform).anchoredPosition = offsetCompleted;
                    break;
            }

            // Resizes the image to the new sprite's pixel size, since each state's sprite can have
            // a different size.
            image.SetNativeSize();
        }

        if (level.id != prevLevelId)
        {
            prevLevelId = level.id;
            levelIdLabel.text = level.idShortStr;
        }
    }

    public void OnClick()
    {

        Singleton<GameManager>.Inst.gui.levels.OnClickLevel(level);
    }
}
