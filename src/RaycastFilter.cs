/*
 * UI raycast filter whose single flag decides whether pointer hits on this graphic count, whatever
 * their position.
 */
using UnityEngine;

public class RaycastFilter : MonoBehaviour, ICanvasRaycastFilter {

    public bool blockRaycasts;
    
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
        return blockRaycasts;
    }
}
