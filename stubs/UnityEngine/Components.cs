// Stand-in for the Unity engine: audio, animator, 2D physics bodies, canvas parts, assets and rect helpers.
// Nothing is drawn or heard: each keeps the state the game gives it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

/// <summary>A blank placeholder clip with a length.</summary>
public class AudioClip : Object {
    public float length;
    public AudioClip(string name, float length) { this.name = name; this.length = length; }
    public bool UnloadAudioData() => true;
}

public static class AudioListener {
    public static bool pause { get; set; }
}

/// <summary>Playing from Play until Stop, Pause or the end of a clip that does not loop.</summary>
public class AudioSource : Behaviour {
    public AudioClip clip;
    public float volume = 1, pitch = 1;
    public bool loop, playOnAwake = true;
    bool playing;
    double end;

    public bool isPlaying => playing && (loop || clip == null || Time.time < end);
    public void Play() => PlayDelayed(0);
    public void PlayDelayed(float delay) {
        playing = true;
        end = Time.time + delay + (clip ? clip.length : 0);
    }
    public void Stop() => playing = false;
    public void Pause() => playing = false;
}

/// <summary>Keeps its integers and triggers. The host gives it animation events: a method sent, after a delay,
/// to the components of its object when an integer takes a value, a trigger is set, or the object is enabled.</summary>
public class Animator : MonoBehaviour {
    readonly Dictionary<string, int> ints = new Dictionary<string, int>();
    readonly HashSet<string> triggers = new HashSet<string>();
    public List<AnimationEvent> events = new List<AnimationEvent>();

    [Serializable]
    public class AnimationEvent {
        public string parameter;
        public int value;
        public string method;
        public float delay;
    }

    /// <summary>Host wiring: parameter is an integer's name, a trigger's name, or null for the default clip on enable.</summary>
    public void AddEvent(string parameter, int value, string method, float delay) =>
        events.Add(new AnimationEvent { parameter = parameter, value = value, method = method, delay = delay });

    public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    public void SetInteger(string name, int value) {
        if (GetInteger(name) == value) return;
        ints[name] = value;
        Fire(e => e.parameter == name && e.value == value);
    }
    public bool GetTrigger(string name) => triggers.Contains(name);
    public void SetTrigger(string name) { triggers.Add(name); Fire(e => e.parameter == name); }
    public void ResetTrigger(string name) => triggers.Remove(name);

    void OnEnable() => Fire(e => e.parameter == null);

    void Fire(Func<AnimationEvent, bool> which) {
        foreach (var e in events.Where(which).ToList())
            Player.Schedule(e.delay, () => { if (isActiveAndEnabled) gameObject.SendMessage(e.method); }, this);
    }
}

public enum CollisionDetectionMode2D { Discrete, Continuous }
public enum ForceMode2D { Force, Impulse }

/// <summary>Keeps its settings and the forces it is given; a body that is not kinematic moves by its velocity
/// each fixed step. There is no contact detection.</summary>
public class Rigidbody2D : Component {
    public Vector2 velocity;
    public float angularVelocity, mass = 1, gravityScale = 1, drag, angularDrag;
    public bool isKinematic, freezeRotation;
    public CollisionDetectionMode2D collisionDetectionMode;

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
        velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);

    internal static void Step(float dt) {
        var active = Player.AllObjects().Where(g => g.activeInHierarchy).ToList();
        foreach (var joint in active.SelectMany(g => g.GetComponents<SpringJoint2D>()).Where(j => j.enabled && j.connectedBody)) joint.Pull(dt);
        foreach (var body in active.SelectMany(g => g.GetComponents<Rigidbody2D>()).Where(b => !b.isKinematic)) {
            body.velocity *= 1 / (1 + body.drag * dt);
            body.transform.position += (Vector3)(body.velocity * dt);
        }
    }
}

public class Collider2D : Behaviour {
    public bool isTrigger;
    public Vector2 offset;

    /// <summary>Whether the world point lies inside the collider (a box of the object's rect by default).</summary>
    public bool OverlapPoint(Vector2 point) {
        Vector2 local = (Vector2)transform.InverseTransformPoint(point) - offset;
        return Contains(local);
    }
    internal virtual bool Contains(Vector2 local) => transform is RectTransform r && r.rect.Contains(local);
}

public class BoxCollider2D : Collider2D {
    public Vector2 size = Vector2.one;
    internal override bool Contains(Vector2 local) => Mathf.Abs(local.x) <= size.x / 2 && Mathf.Abs(local.y) <= size.y / 2;
}

public class CircleCollider2D : Collider2D {
    public float radius = 0.5f;
    internal override bool Contains(Vector2 local) => local.magnitude <= radius;
}

/// <summary>Pulls its connected body towards this object's position like a damped spring.</summary>
public class SpringJoint2D : Behaviour {
    public Vector2 anchor, connectedAnchor;
    public float dampingRatio, frequency = 1, distance;
    public bool autoConfigureDistance = true;
    public Rigidbody2D connectedBody;

    internal void Pull(float dt) {
        if (connectedBody.isKinematic) return;
        float w = 2 * Mathf.PI * frequency;
        Vector2 stretch = transform.position - connectedBody.transform.position;
        connectedBody.velocity += (stretch * w * w - connectedBody.velocity * 2 * dampingRatio * w) * dt;
    }
}

/// <summary>A contact, delivered by whoever plays the physics engine.</summary>
public class Collision2D {
    public Collision2D(GameObject other) { gameObject = other; }
    public GameObject gameObject { get; }
    public Transform transform => gameObject.transform;
    public Collider2D collider => gameObject.GetComponent<Collider2D>();
}

public interface ICanvasRaycastFilter {
    bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
}

public class CanvasGroup : Behaviour, ICanvasRaycastFilter {
    public float alpha = 1;
    public bool blocksRaycasts = true, interactable = true;
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => blocksRaycasts;
}

/// <summary>Canvases of a higher sorting order lie over the others.</summary>
public class Canvas : Behaviour {
    public int sortingOrder;
}

public class Camera : Behaviour {
    public static Camera main => Player.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
}

/// <summary>A blank placeholder with a size, for SetNativeSize.</summary>
public class Sprite : Object {
    public Rect rect;
    public Sprite(string name, float width, float height) { this.name = name; rect = new Rect(0, 0, width, height); }
}

public class Material : Object {
    public Material(string name) { this.name = name; }
}

public class GUIText : Behaviour {
    public string text;
}

/// <summary>A screen point is a world point × 100, (0,0) at the centre.</summary>
public static class RectTransformUtility {
    public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
        worldPoint = new Vector3(screenPoint.x / 100, screenPoint.y / 100, rect.position.z);
        return true;
    }

    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
        ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world);
        localPoint = rect.InverseTransformPoint(world);
        return true;
    }

    public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
        ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local);
        return rect.rect.Contains(local);
    }

    public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child) {
        var r = child is RectTransform rt ? rt.rect : new Rect(0, 0, 0, 0);
        var corners = new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMin), new Vector2(r.xMax, r.yMax) }
            .Select(c => root.InverseTransformPoint(child.TransformPoint(c))).ToList();
        Vector3 min = corners.Aggregate(Vector3.Min), max = corners.Aggregate(Vector3.Max);
        return new Bounds((min + max) / 2, max - min);
    }
}

} // namespace UnityEngine
