/*
 * Gives each MonoBehaviour type T one lazily created shared instance. The first Inst or
 * getInstance call finds the named GameObject, creating a persistent one if none exists, then
 * reuses or adds a T on it. Later calls return the cached instance. Types looked up by the default
 * name find the same GameObject, so several such components sit on one object.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    static GameObject instanceObject;
    public static string instanceObjectName = "_Instances";

    static bool applicationIsQuitting;

    static T instance;
    public static T Inst {
        get {
            return getInstance();
        }
    }

    public static T getInstance() {
        if (instance == null) {
            instance = createInstance(instanceObjectName);
        }
        return instance;
    }

    public static T getInstance(string objectName) {
        if (instance == null) {
            instance = createInstance(objectName);
        }
        return instance;
    }

    private static T createInstance(string objectName) {

        // Once an instance of this T has been destroyed, no new one is created and null is
        // returned.
        if (applicationIsQuitting) {
            Debug.LogWarning("[Singleton] Instance '" + typeof(T) + "' already destroyed on application quit. Won't create again - returning null.");
            return null;
        }

        bool mainInstance = (objectName == instanceObjectName);

        // The cached object is reused only for the default name; any other name is looked up with
        // GameObject.Find.
        GameObject gameObject = mainInstance && instanceObject != null ? instanceObject : GameObject.Find(objectName);

        if (!gameObject) {
            gameObject = new GameObject(objectName);
            // Created objects survive scene loads.
            DontDestroyOnLoad(gameObject);
            if (mainInstance) {
                instanceObject = gameObject;
            }
        }

        T component = gameObject.GetComponent< T >();
        if (component == null) {
            component = gameObject.AddComponent< T >();
        }

        return component;
    }

    public void OnDestroy() {
        applicationIsQuitting = true;
    }
}
