/*
 * Clamps a point into a rect's area. ClampPos moves the point into a frame centred on the rect's
 * position, limits each axis to the rect's extent and moves it back.
 */
using UnityEngine;

namespace Objects {

    public class Bounds: Element {

        public Vector2 ClampPos(Vector2 pos, bool worldSpace = false) {


            Vector2 center;

            if (worldSpace) {
                center = this.rect.position;
            }

            else {
                center = this.rect.anchoredPosition;
            }

            Rect rect = this.rect.rect;

            if (worldSpace) {
                // In world mode the rect's extent is divided by 100, so a rect with x -50 and
                // width 100 allows -0.5 to 0.5.
                rect.x /= 100f;
                rect.y /= 100f;
                rect.width /= 100f;
                rect.height /= 100f;
            }

            pos -= center;
            // Example: with centre (200,0), x -50, width 100 and pos (300,0), the relative x of
            // 100 clamps to 50, giving 250.
            pos.x = Mathf.Clamp(pos.x, rect.x, rect.x + rect.width);
            pos.y = Mathf.Clamp(pos.y, rect.y, rect.y + rect.height);
            pos += center;

            return pos;
        }
    }

}
