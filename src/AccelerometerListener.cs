/*
 * Moves this object by device tilt, either directly or through physics. Awake caches only the
 * component the chosen action needs, so the action must be set before Awake runs. Each frame,
 * Update shifts a UI rect's anchored position and can clamp it inside a bounds area, while
 * FixedUpdate pushes a 2D rigidbody with a force.
 */
using UnityEngine;
using Objects;

public class AccelerometerListener : MonoBehaviour {

    public Action action;
    public enum Action {
        None = 0,
        Move,    
        MoveRigidbody,
    }

    [Space(5f)]
    public Objects.Bounds bounds;

    RectTransform rectTransform;

    Rigidbody2D rigidbody;
    float rigidbodyMultiplier;

    public float scale = 1f;
    
    void Awake() {

        switch (action) {

            case Action.Move:
                rectTransform = GetComponent< RectTransform >();
                break;

            case Action.MoveRigidbody:
                rigidbody = GetComponent< Rigidbody2D >();
                // This is half the number of physics steps per second, so at a 0.02 s step it is
                // 25. Multiplying by fixedDeltaTime in FixedUpdate cancels the step size, so the
                // force is always tilt times scale times 0.5.
                rigidbodyMultiplier = ( 1f / Time.fixedDeltaTime ) / 2f;
                break;
        }
    }

	void Start() {
	}

    void Update () {

        if (action == Action.Move) {

            // Scaling by deltaTime keeps speed independent of frame rate. At 30 fps a full tilt of
            // 1 moves the rect by scale units per frame.
            Vector2 velocity = GetAcceleration() * scale * Time.deltaTime * 30f;

            Vector2 pos = rectTransform.anchoredPosition + velocity;

            if (bounds) {
                pos = bounds.ClampPos(pos);
            }

            rectTransform.anchoredPosition = pos;
        }
	}

    void FixedUpdate() {
        if (action == Action.MoveRigidbody) {

            Vector2 force = GetAcceleration() * scale * Time.fixedDeltaTime * rigidbodyMultiplier;

            rigidbody.AddForce(force);
        }
    }

    public Vector2 GetAcceleration() {

        return Input.acceleration;
    }

    /// <summary>
    /// Builds a tilt vector from the arrow keys, with each axis -1, 0 or 1. When both keys of an
    /// axis are held, left wins over right and up wins over down.
    /// </summary>
    public Vector2 GetDesktopAcceleration() {

        const float scale = 1f;

        Vector2 acceleration = new Vector2();

        if (Input.GetKey(KeyCode.LeftArrow)) {
            acceleration.x = -scale;
        }
        else if (Input.GetKey(KeyCode.RightArrow)) {
            acceleration.x = +scale;
        }

        if (Input.GetKey(KeyCode.UpArrow)) {
            acceleration.y = scale;
        }
        else if (Input.GetKey(KeyCode.DownArrow)) {
            acceleration.y = -scale;
        }

        return acceleration;
    }
}
