/*
 * Lazy singleton base for MonoBehaviours. The first read of Instance looks for an existing T in
 * the scene; failing that, it instantiates a Resources prefab named after T, and failing that, it
 * adds T to a new empty GameObject. A created object is kept across scene loads. After an instance
 * of T is destroyed, Instance returns null for that T.
 */
using UnityEngine;

public abstract class PrefabSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static object _lock = new object();

    private static T _instance;

    private static bool applicationIsQuitting = false;

    public static T Instance
    {
        get
        {
            if (applicationIsQuitting)
            {
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // If the scene holds more than one T, this logs an error and returns the first
                    // one found without creating anything.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        Debug.LogError(
                            "[Singleton] Something went really wrong " +
                            " - there should never be more than 1 singleton!" +
                            " Reopening the scene might fix it.");
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject prefab = null;
                        GameObject singletonObject = null;
                        // The Resources path is typeof(T).ToString(), the namespace-qualified type
                        // name, so the prefab must sit at that path under a Resources folder.
                        prefab = (GameObject)Resources.Load(typeof(T).ToString(), typeof(GameObject));
                        if (prefab != null)
                        {
                            singletonObject = Instantiate(prefab);
                            _instance = singletonObject.GetComponent<T>();
                        }
                        else
                        {
                            singletonObject = new GameObject();
                            _instance = singletonObject.AddComponent<T>();
                        }

                        // Set in both branches, so a created singleton is easy to recognise in the
                        // hierarchy.
                        singletonObject.name = "(singleton) " + typeof(T).ToString();

                        DontDestroyOnLoad(singletonObject);
                    }
                }

                return _instance;
            }
        }
    }

    public void OnDestroy()
    {
        // The flag is static for each closed type T and nothing here resets it, so every later
        // Instance read for T returns null.
        applicationIsQuitting = true;
    }
}
