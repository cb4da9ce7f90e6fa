// Stand-in for the Unity engine: objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public class Object {
    internal bool destroyed;
    string objectName = "";

    public virtual string name { get => objectName; set => objectName = value; }

    static bool IsNull(Object o) => o is null || o.destroyed;
    public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);
    public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => name;

    /// <summary>Takes effect at the end of the frame, or after t seconds.</summary>
    public static void Destroy(Object obj, float t = 0) => Player.Destroy(obj, t);
    public static void DestroyObject(Object obj, float t = 0) => Player.Destroy(obj, t);

    /// <summary>The components of that type on active objects, in hierarchy order.</summary>
    public static T[] FindObjectsOfType<T>() where T : Object =>
        Player.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

    public static void DontDestroyOnLoad(Object target) {
        var go = target as GameObject ?? (target as Component)?.gameObject;
        if (go) go.transform.root.gameObject.keptOnLoad = true;
    }

    /// <summary>A deep copy of the hierarchy, named with "(Clone)", at the root of the scene.</summary>
    public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
    public static Object Instantiate(Object original) {
        // A null original fails here with a NullReferenceException from the cast, where Unity
        // throws an ArgumentException saying the object to instantiate is null.
        var source = original as GameObject ?? ((Component)original).gameObject;
        var map = new Dictionary<Object, Object>();
        var copy = Player.Building(() => Clone(source, null, map));
        foreach (var pair in map)
            if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
        copy.name = source.name + "(Clone)";
        Player.Activate(copy);
        return original is GameObject ? copy : map[original];
    }

    static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map) {
        var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        map[source] = copy;
        map[source.transform] = copy.transform;
        copy.activeSelfValue = source.activeSelfValue;
        copy.transform.CopyLocal(source.transform);
        if (parent) copy.transform.SetParent(parent, false);
        foreach (var c in source.components)
            if (!(c is Transform)) map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
        foreach (Transform child in source.transform) Clone(child.gameObject, copy.transform, map);
        return copy;
    }

    /// <summary>Copies what the engine serialises: public fields and [SerializeField] ones, by value for
    /// [Serializable] classes, lists and arrays, with references into the copied hierarchy redirected.</summary>
    internal static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
        foreach (var f in SerializedFields(from.GetType()))
            if (CloneValue(f.GetValue(from), map, out var value)) f.SetValue(to, value);
    }

    /// <summary>As the engine's serializer leaves a new component: no null strings, lists, arrays or [Serializable] classes.</summary>
    internal static void InitSerialized(object target, int depth = 0) {
        foreach (var f in SerializedFields(target.GetType())) {
            if (f.GetValue(target) != null) continue;
            var t = f.FieldType;
            // Nested [Serializable] classes are created only to depth 5 here, while Unity's
            // serializer goes on to depth 10 before it stops.
            object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t)
                : depth < 5 && !typeof(Object).IsAssignableFrom(t) && t.IsClass && t.IsDefined(typeof(SerializableAttribute), true) ? Activator.CreateInstance(t, true) : null;
            if (value == null) continue;
            if (!(value is string) && !(value is IList)) InitSerialized(value, depth + 1);
            f.SetValue(target, value);
        }
    }

    static IEnumerable<FieldInfo> SerializedFields(Type type) {
        for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly : f.IsDefined(typeof(SerializeField), true))
                    yield return f;
    }

    static bool CloneValue(object v, Dictionary<Object, Object> map, out object result) {
        result = v;
        switch (v) {
            case null: case string _: case ValueType _: return true;
            case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
            case Delegate _: return false;
            case Array a:
                var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (CloneValue(a.GetValue(i), map, out var e)) arr.SetValue(e, i);
                result = arr; return true;
        }
        var type = v.GetType();
        if (v is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
            var copy = (IList)Activator.CreateInstance(type);
            foreach (var e in list) copy.Add(CloneValue(e, map, out var ce) ? ce : null);
            result = copy; return true;
        }
        if (!type.IsDefined(typeof(SerializableAttribute), true)) return false;
        result = Activator.CreateInstance(type, true);
        CopyFields(v, result, map);
        return true;
    }
}

public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfValue = true, keptOnLoad, isAsset;
    public Transform transform { get; private set; }
    public GameObject gameObject => this;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, Type.EmptyTypes) { }
    public GameObject(string name, params Type[] components) {
        this.name = name;
        isAsset = Player.buildingAsset;
        transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        Player.AddRoot(this);
        foreach (var t in components) AddComponent(t);
    }

    public bool activeSelf => activeSelfValue;
    public bool activeInHierarchy => activeSelfValue && !destroyed && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
        if (activeSelfValue == value) return;
        bool was = activeInHierarchy;
        activeSelfValue = value;
        if (!was && activeInHierarchy) Player.Activate(this);
        else if (was && !activeInHierarchy) Player.Deactivate(this);
    }

    internal Component Attach(Component c) {
        c.go = this;
        components.Add(c);
        return c;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type) {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
        if (typeof(RectTransform) == type || typeof(UI.Graphic).IsAssignableFrom(type) || typeof(Canvas).IsAssignableFrom(type)) {
            if (!(transform is RectTransform)) {
                var rect = new RectTransform { go = this };
                rect.CopyLocal(transform);
                transform.ReplaceWith(rect);
                components[components.IndexOf(transform)] = rect;
                transform = rect;
            }
            if (type == typeof(RectTransform)) return transform;
        }
        var c = Attach((Component)Activator.CreateInstance(type, true));
        InitSerialized(c);
        if (c is MonoBehaviour mb) Player.Awaken(mb);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
        var list = new List<T>();
        void Walk(GameObject g) {
            if (!includeInactive && !g.activeInHierarchy) return;
            list.AddRange(g.components.OfType<T>());
            foreach (Transform child in g.transform) Walk(child.gameObject);
        }
        Walk(this);
        return list.ToArray();
    }
    /// <summary>
    /// Inactive objects in the chain are searched too, while Unity's default skips components on
    /// inactive GameObjects.
    /// </summary>
    public T[] GetComponentsInParent<T>() => Chain().SelectMany(g => g.components.OfType<T>()).ToArray();
    public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();

    /// <summary>This object and its parents, nearest first.</summary>
    internal IEnumerable<GameObject> Chain() { for (var t = transform; t != null; t = t.parent) yield return t.gameObject; }

    /// <summary>Sends the message to every MonoBehaviour of this object, enabled or not.</summary>
    public void SendMessage(string methodName, object value = null) {
        // When no behaviour has the method, nothing happens here. Unity's default
        // SendMessageOptions.RequireReceiver logs an error in that case.
        foreach (var mb in components.OfType<MonoBehaviour>().ToArray()) Player.Send(mb, methodName, value);
    }

    /// <summary>The first active object of that name, searching the scene depth first.</summary>
    public static GameObject Find(string name) => Player.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
}

public class Component : Object {
    internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public T GetComponent<T>() => go.GetComponent<T>();
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    public T[] GetComponentsInParent<T>() => go.GetComponentsInParent<T>();
}

public class Behaviour : Component {
    [SerializeField] bool m_Enabled = true;
    internal bool awoken, enableSent, started;

    public bool enabled {
        get => m_Enabled;
        set {
            if (m_Enabled == value) return;
            m_Enabled = value;
            if (this is MonoBehaviour mb && awoken && go.activeInHierarchy) {
                if (value && !enableSent) { enableSent = true; Player.Send(mb, "OnEnable"); }
                else if (!value && enableSent) { enableSent = false; Player.Send(mb, "OnDisable"); }
            }
        }
    }
    public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
}

public class MonoBehaviour : Behaviour {
    /// <summary>
    /// A method name that matches nothing is skipped silently by Send, where Unity logs that the
    /// method could not be called.
    /// </summary>
    public void Invoke(string methodName, float time) => Player.Schedule(time, () => Player.Send(this, methodName), this, methodName);
    public void CancelInvoke(string methodName) => Player.CancelTimers(this, methodName);
    public void CancelInvoke() => Player.CancelTimers(this, null);
    public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);
    public void StopCoroutine(IEnumerator routine) => Player.StopCoroutines(this, c => c.Runs(routine));
    public void StopCoroutine(Coroutine routine) => Player.StopCoroutines(this, c => c == routine);
    public void StopAllCoroutines() => Player.StopCoroutines(this, c => true);
    public static void print(object message) => Debug.Log(message);
}

public class Transform : Component, IEnumerable {
    internal Vector3 localPos;
    internal Quaternion localRot = Quaternion.identity;
    internal Vector3 localScl = Vector3.one;
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    internal virtual void CopyLocal(Transform from) {
        localPos = from.localPos; localRot = from.localRot; localScl = from.localScl;
    }

    internal void ReplaceWith(Transform other) {
        other.parentTransform = parentTransform;
        if (parentTransform) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
        other.children.AddRange(children);
        foreach (var c in children) c.parentTransform = other;
    }

    public Transform parent { get => parentTransform; set => SetParent(value, true); }
    public Transform root => parentTransform ? parentTransform.root : this;
    public bool IsChildOf(Transform other) => this == other || parentTransform && parentTransform.IsChildOf(other);
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

    /// <summary>A child by name, or by a path of names separated by '/'.</summary>
    public Transform Find(string path) {
        var t = this;
        foreach (var part in path.Split('/')) {
            t = t.children.FirstOrDefault(c => c.name == part);
            if (t == null) return null;
        }
        return t;
    }
    public Transform FindChild(string path) => Find(path);

    public void SetParent(Transform newParent, bool worldPositionStays = true) {
        if (newParent == parentTransform) return;
        bool was = go.activeInHierarchy;
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        if (parentTransform) parentTransform.children.Remove(this); else Player.RemoveRoot(go);
        parentTransform = newParent;
        if (newParent) newParent.children.Add(this); else Player.AddRoot(go);
        if (worldPositionStays) {
            position = pos;
            rotation = rot;
            var ps = newParent ? newParent.lossyScale : Vector3.one;
            localScl = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }
        if (!was && go.activeInHierarchy) Player.Activate(go);
        else if (was && !go.activeInHierarchy) Player.Deactivate(go);
        if (!Player.building)
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true)) Player.Send(mb, "OnTransformParentChanged");
    }

    IList<Transform> Siblings => parentTransform ? (IList<Transform>)parentTransform.children : Player.roots.Select(g => g.transform).ToList();
    public int GetSiblingIndex() => Siblings.IndexOf(this);
    public void SetSiblingIndex(int index) {
        // A root object keeps its place here, while Unity also reorders root objects within the
        // scene.
        if (!parentTransform) return;
        parentTransform.children.Remove(this);
        parentTransform.children.Insert(Mathf.Clamp(index, 0, parentTransform.children.Count), this);
    }
    public void SetAsFirstSibling() => SetSiblingIndex(0);
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    public Vector3 localPosition { get => localPos; set => localPos = value; }
    public Quaternion localRotation { get => localRot; set => localRot = value; }
    public Vector3 localScale { get => localScl; set => localScl = value; }
    public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
    public Vector3 position {
        get => parentTransform ? parentTransform.TransformPoint(localPos) : localPos;
        set => localPos = parentTransform ? parentTransform.InverseTransformPoint(value) : value;
    }
    public Quaternion rotation {
        get => parentTransform ? parentTransform.rotation * localRot : localRot;
        set => localRot = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScl) : localScl;

    public Vector3 TransformPoint(Vector3 p) {
        var local = localPos + localRot * Vector3.Scale(localScl, p);
        return parentTransform ? parentTransform.TransformPoint(local) : local;
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
        var q = (parentTransform ? parentTransform.InverseTransformPoint(p) : p) - localPos;
        q = Quaternion.Inverse(localRot) * q;
        return new Vector3(q.x / localScl.x, q.y / localScl.y, q.z / localScl.z);
    }
}

/// <summary>Anchors and pivot sit in the centre: anchoredPosition is the local x and y.</summary>
public class RectTransform : Transform {
    public Vector2 sizeDelta = new Vector2(100, 100);

    internal override void CopyLocal(Transform from) {
        base.CopyLocal(from);
        if (from is RectTransform r) sizeDelta = r.sizeDelta;
    }

    public Vector2 anchoredPosition { get => localPos; set => localPos = new Vector3(value.x, value.y, localPos.z); }
    public Rect rect => new Rect(-sizeDelta / 2, sizeDelta);
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class RequireComponent : Attribute {
    public Type m_Type;
    public RequireComponent(Type type) { m_Type = type; }
}
[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
[AttributeUsage(AttributeTargets.Field)] public class ContextMenuItemAttribute : Attribute { public ContextMenuItemAttribute(string name, string function) { } }
[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

} // namespace UnityEngine
