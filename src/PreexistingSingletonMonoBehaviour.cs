using UnityEngine;

/// <summary>
/// Similar to SingletonMonoBehaviour, but never creates an instance by itself: the instance must already exist in the scene.
/// </summary>
/// <typeparam name="T">The type of Singleton.</typeparam>
public class PreexistingSingletonMonoBehaviour<T> : MonoBehaviour where T : Component
{
    /// <summary>
    /// Each closed generic type has its own static field, so every T keeps a separate instance.
    /// </summary>
    private static T _instance;

    /// <summary>
    /// Whether an instance is currently assigned.
    /// </summary>
    public static bool IsInstantiated { get { return _instance != null; } }

    /// <summary>
    /// Looks up the instance in the scene if needed and returns null if it doesn't exist.
    /// </summary>
    public static T ExistingInstance
    {
        get
        {
            // The scene is searched again on every call while nothing is stored, and null comes
            // back if no T exists.
            if (_instance == null)
                _instance = FindObjectOfType<T>();

            return _instance;
        }
    }

    /// <summary>
    /// Instance. Looks it up in the scene if needed; returns null if it doesn't exist.
    /// </summary>
    /// <value></value>
    static public T Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<T>();

            return _instance;
        }
        protected set
        {
            _instance = value;
        }
    }

    /// <summary>
    /// Every Awake overwrites the stored instance, so the last object to awaken wins; overrides
    /// must call base.Awake to register.
    /// </summary>
    protected virtual void Awake()
    {
        // Get the instance even if one exists already
        Instance = GetComponent<T>();
    }
}
