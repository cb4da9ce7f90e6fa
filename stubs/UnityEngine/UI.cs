// Stand-in for the Unity engine's UI: graphics that take raycasts, the raycaster and the scroll rect. Nothing is drawn.
namespace UnityEngine.UI {

public class Graphic : MonoBehaviour {
    public Color color = Color.white;
    public Material material;
    public bool raycastTarget = true;
    public RectTransform rectTransform => (RectTransform)transform;
}

public class Image : Graphic {
    public Sprite sprite;
    public float fillAmount = 1;

    /// <summary>Sizes the rect to the sprite.</summary>
    public void SetNativeSize() {
        if (sprite) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
    }
}

public class Text : Graphic {
    public string text = "";
}

/// <summary>While disabled, nothing on its canvas takes a pointer.</summary>
public class GraphicRaycaster : MonoBehaviour { }

public class ScrollRect : MonoBehaviour {
    public float horizontalNormalizedPosition;
    public float elasticity = 0.1f;
    public bool inertia = true, horizontal = true;
}

} // namespace UnityEngine.UI
