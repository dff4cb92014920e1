using UnityEngine;

/// <summary>
/// MonoBehaviours cannot support standard singletons by inheriting from a class. This class Instance getter provides a singleton instance from the scene, creating one on a new GameObject if none exists.
/// </summary>
/// <typeparam name="T">The type of a singleton.</typeparam>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : Component
{
    private static T _instance;

    /// <summary>
    /// Set once on quit and never reset, so Instance stops creating new objects during teardown.
    /// </summary>
    private static bool _applicationQuitting;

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
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Instance. Looks it up in the scene and creates it as necessary. Returns null while the application is quitting.
    /// </summary>
    /// <value></value>
    public static T Instance
    {
        get
        {
            if (_applicationQuitting)
            {
                return null;
            }

            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            // Second check because the scene search can also come back empty.
            if (_instance == null)
            {
                // need to create a new GameObject to attach the singleton to
                var singletonObject = new GameObject();

                // AddComponent runs Awake on the new component right away, and Awake stores that
                // same component.
                _instance = singletonObject.AddComponent<T>();
                singletonObject.name = typeof(T) + " singleton";
            }

            return _instance;
        }
        protected set
        {
            _instance = value;
        }
    }
    /// <summary>
    /// A later awakened component replaces the stored one, even if an instance was already
    /// assigned.
    /// </summary>
    protected virtual void Awake()
    {
        _instance = GetComponent<T>();
    }

    /// <summary>
    /// Destroys the instance's GameObject and clears the instance.
    /// </summary>
    public static void ClearInstance()
    {
        if (IsInstantiated)
        {
            // Destroy takes effect at the end of the frame; clearing the field now makes
            // IsInstantiated false at once.
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }

    protected virtual void OnApplicationQuit()
    {
        _applicationQuitting = true;
    }
}
