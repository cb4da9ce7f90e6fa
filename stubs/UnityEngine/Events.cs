// Stand-in for the Unity engine: UnityEvents with runtime listeners and persistent calls (a scene's wiring),
// and the event system's handlers, event data and EventTrigger.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events {

/// <summary>
/// UnityEvent runs its persistent calls and then its runtime listeners over copies of both lists,
/// so a handler may add or remove calls while it runs. EventTrigger passes ten pointer interfaces
/// to the entries of the matching type.
/// </summary>
public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);

/// <summary>A call saved with a scene: target object, public method name and an optional argument.</summary>
[Serializable]
public class PersistentCall {
    public Object target;
    public string methodName;
    public object argument;
}

[Serializable]
public abstract class UnityEventBase {
    [SerializeField] List<PersistentCall> calls = new List<PersistentCall>();

    public int GetPersistentEventCount() => calls.Count;

    /// <summary>Host wiring, as a scene saves it.</summary>
    public void AddPersistentCall(Object target, string methodName, object argument = null) =>
        calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

    /// <summary>Calls each persistent call by name; without an argument of its own, a one-parameter method
    /// receives the event's argument.</summary>
    protected void InvokePersistent(object eventArg) {
        foreach (var call in calls.ToList()) {
            if (!call.target) continue;
            // The method is chosen at each call by its name and the runtime argument, with
            // primitive conversion. Unity instead binds the method once, by the argument mode and
            // types saved with the scene.
            var candidates = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == call.methodName).ToList();
            var arg = call.argument ?? eventArg;
            var method = (arg == null ? candidates.FirstOrDefault(m => m.GetParameters().Length == 0) : null)
                ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && Fits(m.GetParameters()[0].ParameterType, arg, false))
                ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && Fits(m.GetParameters()[0].ParameterType, arg, true))
                ?? candidates.First(m => m.GetParameters().Length == 0);
            var args = method.GetParameters().Length == 0 ? null : new[] { Convert(method.GetParameters()[0].ParameterType, arg) };
            try { method.Invoke(call.target, args); }
            catch (TargetInvocationException e) { Player.Rethrow(e); }
        }
    }

    static bool Fits(Type type, object arg, bool convert) =>
        arg == null ? !type.IsValueType : type.IsInstanceOfType(arg) || convert && type.IsPrimitive && arg is IConvertible && !(arg is string);
    static object Convert(Type type, object arg) => arg == null || type.IsInstanceOfType(arg) ? arg : System.Convert.ChangeType(arg, type);
}

[Serializable]
public class UnityEvent : UnityEventBase {
    readonly List<UnityAction> listeners = new List<UnityAction>();
    public void AddListener(UnityAction call) => listeners.Add(call);
    public void RemoveListener(UnityAction call) => listeners.Remove(call);
    public void Invoke() {
        InvokePersistent(null);
        foreach (var l in listeners.ToList()) l();
    }
}

[Serializable]
public abstract class UnityEvent<T0> : UnityEventBase {
    readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
    public void AddListener(UnityAction<T0> call) => listeners.Add(call);
    public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
    public void Invoke(T0 arg0) {
        InvokePersistent(arg0);
        foreach (var l in listeners.ToList()) l(arg0);
    }
}

} // namespace UnityEngine.Events

namespace UnityEngine.EventSystems {

public interface IEventSystemHandler { }
public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

public class EventSystem : MonoBehaviour {
    public static EventSystem current { get; internal set; }
    /// <summary>
    /// Here the most recently enabled system becomes current and stays so after it is disabled. In
    /// Unity the first enabled system is current, and disabling it removes it.
    /// </summary>
    void OnEnable() => current = this;
}

public class BaseEventData {
    /// <summary>
    /// The event system is ignored here, though Unity keeps it.
    /// </summary>
    public BaseEventData(EventSystem eventSystem) { }
}

public class PointerEventData : BaseEventData {
    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    public Vector2 position, pressPosition;
    public Camera pressEventCamera => null;
    public bool useDragThreshold = true, dragging, eligibleForClick;
    public GameObject pointerDrag, pointerPress, pointerEnter;
}

public enum EventTriggerType {
    PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect,
    Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
}

/// <summary>Invokes its entries for the pointer events it receives; it counts as a handler only of the
/// event types it has entries for.</summary>
public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
    IPointerClickHandler, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler {

    [Serializable]
    public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

    [Serializable]
    public class Entry {
        public EventTriggerType eventID;
        public TriggerEvent callback = new TriggerEvent();
    }

    public List<Entry> triggers = new List<Entry>();

    /// <summary>Host wiring: a persistent call for one event type.</summary>
    public EventTrigger Add(EventTriggerType type, Object target, string method, object argument = null) {
        var entry = new Entry { eventID = type };
        entry.callback.AddPersistentCall(target, method, argument);
        triggers.Add(entry);
        return this;
    }

    /// <summary>
    /// Unity's EventTrigger takes every event type. Here an entry for BeginDrag or EndDrag also
    /// makes it a drag handler, so a press still picks it as the object to drag.
    /// </summary>
    internal bool Handles(EventTriggerType type) => triggers.Any(t => t.eventID == type ||
        type == EventTriggerType.Drag && (t.eventID == EventTriggerType.BeginDrag || t.eventID == EventTriggerType.EndDrag));

    void Execute(EventTriggerType type, BaseEventData data) {
        foreach (var t in triggers.Where(t => t.eventID == type).ToList()) t.callback.Invoke(data);
    }

    public void OnPointerEnter(PointerEventData d) => Execute(EventTriggerType.PointerEnter, d);
    public void OnPointerExit(PointerEventData d) => Execute(EventTriggerType.PointerExit, d);
    public void OnPointerDown(PointerEventData d) => Execute(EventTriggerType.PointerDown, d);
    public void OnPointerUp(PointerEventData d) => Execute(EventTriggerType.PointerUp, d);
    public void OnPointerClick(PointerEventData d) => Execute(EventTriggerType.PointerClick, d);
    public void OnInitializePotentialDrag(PointerEventData d) => Execute(EventTriggerType.InitializePotentialDrag, d);
    public void OnBeginDrag(PointerEventData d) => Execute(EventTriggerType.BeginDrag, d);
    public void OnDrag(PointerEventData d) => Execute(EventTriggerType.Drag, d);
    public void OnEndDrag(PointerEventData d) => Execute(EventTriggerType.EndDrag, d);
    public void OnDrop(PointerEventData d) => Execute(EventTriggerType.Drop, d);
}

} // namespace UnityEngine.EventSystems
