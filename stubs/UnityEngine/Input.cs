// Stand-in for the Unity engine: keys, tilt and the pointer, raycast against the UI as a GraphicRaycaster does,
// with pointer events sent in the event system's order.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {

/// <summary>
/// Keys given by Press count as down for one frame, and EndFrame clears them. The pointer's state
/// comes from the host's PointerDown, PointerMove and PointerUp. Key codes are numbered in order
/// from zero, unlike Unity's explicit values such as Backspace as 8, so integer casts differ.
/// </summary>
public enum KeyCode {
    None, Backspace, Tab, Return, Escape, Space, Delete,
    Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
    Mouse0, Mouse1, Mouse2
}

public struct Touch {
    public Vector2 position;
}

public static class Input {
    static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

    /// <summary>
    /// This is the last screen point the host gave, with (0,0) at the centre. Unity measures pixels
    /// from the bottom-left corner.
    /// </summary>
    public static Vector3 mousePosition { get; internal set; }
    /// <summary>Device tilt, set by the host.</summary>
    public static Vector3 acceleration { get; set; }
    /// <summary>
    /// Desktop Unity reports no touches for the mouse, but here a held pointer counts as one touch.
    /// </summary>
    public static Touch[] touches => Player.pointerDown ? new[] { new Touch { position = mousePosition } } : new Touch[0];
    public static int touchCount => touches.Length;

    public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 ? Player.pointerDown : held.Contains(key);
    /// <summary>
    /// Unlike Unity, GetKeyDown(Mouse0) ignores the pointer, and a key given by Press reads the
    /// same through GetKey and GetKeyDown for its one frame.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => held.Contains(key);

    /// <summary>Host input: the keys are down together for the next frame.</summary>
    public static void Press(params KeyCode[] keys) => held.UnionWith(keys);

    internal static void EndFrame() => held.Clear();
    internal static void Reset() { held.Clear(); acceleration = Vector3.zero; mousePosition = Vector3.zero; }
}

public static partial class Player {
    internal static bool pointerDown;
    static PointerEventData pointer;
    static GameObject hovered;
    const float dragThreshold = 10;

    static void ResetPointer() { pointerDown = false; pointer = null; hovered = null; EventSystem.current = null; }

    /// <summary>An active object by its path from a root, such as CanvasGUI/MainMenuScene/PlayButton.</summary>
    public static GameObject Find(string path) {
        var parts = path.Split('/', 2);
        var root = GameObject.Find(parts[0]);
        var t = root && parts.Length > 1 ? root.transform.Find(parts[1]) : root ? root.transform : null;
        if (t == null || !t.gameObject.activeInHierarchy) throw new System.ArgumentException("no active object " + path);
        return t.gameObject;
    }

    /// <summary>The screen point at the centre of an object's rect.</summary>
    public static Vector2 ScreenPoint(GameObject go) => (Vector2)go.transform.position * 100;

    /// <summary>The topmost active, enabled graphic whose rect holds the point, on a canvas whose raycaster is
    /// enabled, that no raycast filter on it or a parent refuses.</summary>
    public static GameObject Raycast(Vector2 screenPoint) {
        var graphics = roots.ToList().OrderBy(r => r.GetComponent<Canvas>()?.sortingOrder ?? 0)
            .SelectMany(r => r.GetComponentsInChildren<Graphic>()).Where(g => g.enabled && g.raycastTarget).Reverse();
        foreach (var g in graphics) {
            var local = g.transform.InverseTransformPoint((Vector3)(screenPoint / 100));
            if (!g.rectTransform.rect.Contains(local)) continue;
            var raycaster = g.GetComponentInParent<GraphicRaycaster>();
            if (!raycaster || !raycaster.enabled) continue;
            bool refused = false;
            for (var t = g.transform; t != null && !refused; t = t.parent)
                refused = t.GetComponents<ICanvasRaycastFilter>().Any(f => !(f is Behaviour b && !b.enabled) && !f.IsRaycastLocationValid(screenPoint, null));
            if (!refused) return g.gameObject;
        }
        return null;
    }

    public static void PointerDown(Vector2 screenPoint) {
        pointerDown = true;
        Input.mousePosition = screenPoint;
        var hit = Raycast(screenPoint);
        Hover(hit);
        pointer = new PointerEventData(EventSystem.current) { position = screenPoint, pressPosition = screenPoint, eligibleForClick = true, pointerEnter = hit };
        pointer.pointerPress = ExecuteHierarchy<IPointerDownHandler>(hit, h => h.OnPointerDown(pointer)) ?? Handler<IPointerClickHandler>(hit);
        pointer.pointerDrag = Handler<IDragHandler>(hit);
        if (pointer.pointerDrag) Execute<IInitializePotentialDragHandler>(pointer.pointerDrag, h => h.OnInitializePotentialDrag(pointer));
    }

    public static void PointerMove(Vector2 screenPoint) {
        Input.mousePosition = screenPoint;
        var hit = Raycast(screenPoint);
        Hover(hit);
        if (!pointerDown || pointer == null) return;
        bool moving = screenPoint != pointer.position; // drags begin and go on only while the pointer moves
        pointer.position = screenPoint;
        if (!pointer.pointerDrag || !moving) return;
        if (!pointer.dragging && (!pointer.useDragThreshold || (screenPoint - pointer.pressPosition).magnitude >= dragThreshold)) {
            Execute<IBeginDragHandler>(pointer.pointerDrag, h => h.OnBeginDrag(pointer));
            pointer.dragging = true;
        }
        if (pointer.dragging && pointer.pointerDrag) {
            if (pointer.pointerPress != pointer.pointerDrag) {
                Execute<IPointerUpHandler>(pointer.pointerPress, h => h.OnPointerUp(pointer));
                pointer.eligibleForClick = false;
                pointer.pointerPress = null;
            }
            Execute<IDragHandler>(pointer.pointerDrag, h => h.OnDrag(pointer));
        }
    }

    public static void PointerUp(Vector2 screenPoint) {
        PointerMove(screenPoint);
        if (!pointerDown || pointer == null) return;
        var hit = hovered; // raycast once by the move, before its handlers ran, as the engine does
        Execute<IPointerUpHandler>(pointer.pointerPress, h => h.OnPointerUp(pointer));
        if (pointer.pointerPress && pointer.pointerPress == Handler<IPointerClickHandler>(hit) && pointer.eligibleForClick)
            Execute<IPointerClickHandler>(pointer.pointerPress, h => h.OnPointerClick(pointer));
        else if (pointer.pointerDrag && pointer.dragging)
            ExecuteHierarchy<IDropHandler>(hit, h => h.OnDrop(pointer));
        if (pointer.pointerDrag && pointer.dragging) Execute<IEndDragHandler>(pointer.pointerDrag, h => h.OnEndDrag(pointer));
        pointerDown = false;
        pointer = null;
    }

    /// <summary>Press and release at the centre of the object.</summary>
    public static void Tap(GameObject go) {
        var p = ScreenPoint(go);
        PointerDown(p);
        PointerUp(p);
    }

    /// <summary>Press at one point, move there in steps with a frame between each, and release.</summary>
    public static void Drag(Vector2 from, Vector2 to, int steps = 5) {
        PointerDown(from);
        Frame();
        for (int i = 1; i <= steps; i++) { PointerMove(Vector2.Lerp(from, to, (float)i / steps)); Frame(); }
        PointerUp(to);
        Frame();
    }

    static void Hover(GameObject hit) {
        var before = Chain(hovered);
        var after = Chain(hit);
        foreach (var g in before.Where(g => g && !after.Contains(g))) Execute<IPointerExitHandler>(g, h => h.OnPointerExit(pointer));
        foreach (var g in after.Where(g => !before.Contains(g))) Execute<IPointerEnterHandler>(g, h => h.OnPointerEnter(pointer));
        hovered = hit;
    }

    static List<GameObject> Chain(GameObject go) => go ? go.Chain().ToList() : new List<GameObject>();

    static IEnumerable<T> Handlers<T>(GameObject go) where T : IEventSystemHandler =>
        go.components.OfType<T>().Where(h => !(h is Behaviour b && !b.isActiveAndEnabled) && !(h is EventTrigger e && !e.Handles(TypeOf<T>())));

    static EventTriggerType TypeOf<T>() {
        var name = typeof(T).Name;
        return (EventTriggerType)System.Enum.Parse(typeof(EventTriggerType), name.Substring(1, name.Length - 8));
    }

    static bool Execute<T>(GameObject go, System.Action<T> call) where T : IEventSystemHandler {
        if (!go) return false;
        var handlers = Handlers<T>(go).ToList();
        foreach (var h in handlers) {
            try { call(h); } catch (System.Exception e) { Debug.LogException(e); }
        }
        return handlers.Count > 0;
    }

    static GameObject Handler<T>(GameObject go) where T : IEventSystemHandler =>
        Chain(go).FirstOrDefault(g => Handlers<T>(g).Any());

    static GameObject ExecuteHierarchy<T>(GameObject go, System.Action<T> call) where T : IEventSystemHandler {
        var target = Handler<T>(go);
        Execute(target, call);
        return target;
    }
}

} // namespace UnityEngine
