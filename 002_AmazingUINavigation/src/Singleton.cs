/*
 * Base class that gives each MonoBehaviour subclass one static Instance. The first object to run
 * Awake claims Instance. Any later object of the same type destroys its whole GameObject.
 * Subclasses that override Awake must call base.Awake, or they never register.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    public bool dontDestroyOnLoad;


    protected virtual void Awake() {
        if (Instance != null) {
            if (Instance != this) {
                Destroy(this.gameObject);
            }

            return;
        }

        Instance = this as T;


        // This flag is read during Awake, so it must be set in the Inspector, not at runtime.
        if (dontDestroyOnLoad) {
            DontDestroyOnLoad(this.gameObject);
        }
    }
    

    protected virtual void OnApplicationQuit() {
        // Instance is cleared on quit, so other objects' OnDestroy handlers find null instead of a
        // destroyed object.
        Instance = null;

        Destroy(this.gameObject);
    }
}
