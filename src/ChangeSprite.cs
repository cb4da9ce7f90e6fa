/*
 * Switches an Image between a list of sprites, each with its own position offset. Awake remembers
 * the image's starting anchored position and colour and finds where the current sprite sits in the
 * list. SetSprite, Next and Prev change the index, and UpdateSprite then swaps the sprite, resizes
 * it to native size and places it at the start position plus the entry's offset.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ChangeSprite : MonoBehaviour {

    [System.Serializable]
    public class Entry {
        public Sprite sprite;
        public Vector2 offset;  
    }

    public List< Entry > sprites;

    Image image;
    Vector2 pos;

    int spriteIndex;

    bool prevTransparency;
    Color backupColor;

    public int SpriteIndex { get { return spriteIndex; } }

    void Awake() {
        image = GetComponent<Image>();
        pos = image.rectTransform.anchoredPosition;

        backupColor = image.color;

        if (image.sprite) {
            // A sprite that is not in the list counts as index 0. At index 0 the image is left as
            // it is, so Awake applies an entry only when it is a later one.
            spriteIndex = IndexOf(image.sprite);

            if (spriteIndex == -1) {
                spriteIndex = 0;
            }

            if (spriteIndex > 0) {
                UpdateSprite();
            }
        }
    }

    int IndexOf(Sprite sprite) {
        for (int i = 0; i < sprites.Count; i++) {
            if (sprites[i].sprite == sprite) {
                return i;
            }
        }
        return -1;
    } 

    public void SetSprite(int index) {
        spriteIndex = index;
        UpdateSprite();
    }

    public void Next() {
        spriteIndex++;
        // Next and Prev wrap around: with three entries, Next from 2 goes to 0 and Prev from 0
        // goes to 2.
        if (spriteIndex > sprites.Count-1) {
            spriteIndex = 0;
        }
        UpdateSprite();
    }

    public void Prev() {
        spriteIndex--;
        if (spriteIndex < 0) {
            spriteIndex = sprites.Count-1;
        }
        UpdateSprite();
    }

    void UpdateSprite() {
        Entry entry = sprites[spriteIndex];

        image.sprite = entry.sprite;

        // A null sprite is hidden with a clear colour, and the saved colour is restored when a
        // sprite is shown again.
        if (image.sprite == null) {
            image.color = Color.clear;
            prevTransparency = true;
        }

        else if (prevTransparency) {
            image.color = backupColor;
        }

        image.SetNativeSize();

        Vector2 offset = entry.offset;
        // The offset is mirrored on any axis whose scale is exactly -1, so a flipped image is
        // shifted the matching way.
        if (image.rectTransform.localScale.x == -1f) {
            offset.x *= -1f;
        }
        if (image.rectTransform.localScale.y == -1f) {
            offset.y *= -1f;
        }

        image.rectTransform.anchoredPosition = pos + offset;
    }
}
