/*
 * Makes the rect field follow targetRect's active state, position, rotation and scale. Awake
 * records the starting values of both rects and the offsets between them. Each frame, Update
 * copies the chosen properties: when percent is 1 it keeps the original offset, and otherwise it
 * moves by only that fraction of the target's change since Awake. The x and y flags limit position
 * and scale to the chosen axes. If targetRect is unset, Update does nothing.
 */
using UnityEngine;

public class Bind: Element {

    [Space(5f)]
    public RectTransform targetRect;

    [Space(5f)]
    public bool active;
    public bool enable;

    [Space(5f)]
    public bool position;
    public bool rotation;
    public bool scale;

    Vector2 startPosition;
    float startRotation;
    Vector3 startScale;

    Vector2 targetStartPosition;
    float targetStartRotation;
    Vector3 targetStartScale;

    Vector2 deltaPosition;
    float deltaRotation;
    Vector3 deltaScale;

    [Space(5f)]
    public bool relative = true;
    public bool x = true;
    public bool y = true;

    [Space(5f)]
    public float percent = 1f;

    public void Awake() {
        if (targetRect) {

            startPosition = rect.anchoredPosition;
            startRotation = rect.localRotation.eulerAngles.z;
            startScale = rect.localScale;

            targetStartPosition = targetRect.anchoredPosition;
            targetStartRotation = targetRect.localRotation.eulerAngles.z;
            targetStartScale = targetRect.localScale;
            
            // The offsets serve the percent == 1 path, which keeps the rect at the same distance
            // from the target. Rotation offsets use world z angles, while the start values use
            // local ones.
            deltaPosition = rect.anchoredPosition - targetRect.anchoredPosition;
            deltaRotation = rect.rotation.eulerAngles.z - targetRect.rotation.eulerAngles.z;
            deltaScale = rect.localScale - targetRect.localScale;
        }
    }

    public void Update() {

        if (!targetRect) return;

        if (active && rect.gameObject.activeSelf != targetRect.gameObject.activeSelf) {
            rect.gameObject.SetActive(targetRect.gameObject.activeSelf);
        }

        if (position) {
            Vector2 pos = rect.anchoredPosition;
            // Example with percent 0.5: start x 100, target start x 0 and target now at 40 give x
            // = 100 + 40 * 0.5 = 120. At percent 1, the offset path gives 100 + 40 = 140.
            if (percent == 1f) {
                if (x) pos.x = targetRect.anchoredPosition.x + deltaPosition.x;
                if (y) pos.y = targetRect.anchoredPosition.y + deltaPosition.y;
            }
            else {
                if (x) pos.x = startPosition.x + (targetRect.anchoredPosition.x - targetStartPosition.x) * percent;
                if (y) pos.y = startPosition.y + (targetRect.anchoredPosition.y - targetStartPosition.y) * percent;                
            }
            rect.anchoredPosition = pos;
        }

        if (rotation) {

            Vector3 eulerAngles = rect.localRotation.eulerAngles;
            float targetAngle = targetRect.rotation.eulerAngles.z;

            if (percent == 1f) {
                eulerAngles.z = targetAngle + deltaRotation;
            }
            else {
                eulerAngles.z = startRotation + (targetAngle - targetStartRotation) * percent;                
            }

            // The computed angles are written as the rect's world rotation, starting from its
            // current quaternion.
            Quaternion rotation = rect.rotation;
            rotation.eulerAngles = eulerAngles;

            rect.rotation = rotation;
        }

        if (scale) {
            Vector2 localScale = rect.localScale;
            if (percent == 1f) {
                if (x) localScale.x = targetRect.localScale.x + deltaScale.x;
                if (y) localScale.y = targetRect.localScale.y + deltaScale.y;
            }
            else {
                if (x) localScale.x = startScale.x + (targetRect.localScale.x - targetStartScale.x) * percent;
                if (y) localScale.y = startScale.y + (targetRect.localScale.y - targetStartScale.y) * percent;                
            }

            rect.localScale = localScale;
        }
    }
}
