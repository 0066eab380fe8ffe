using UnityEngine;

/// <summary>
/// A component the scene holds once. CreateInstance makes one that survives scene loads when
/// there is none yet.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public static T CreateInstance()
    {
        if (Instance == null)
        {
            var go = new GameObject(typeof(T).Name);
            instance = go.AddComponent<T>();
            DontDestroyOnLoad(go);
        }
        return instance;
    }
}

/// <summary>
/// A component the scene holds once, made on a new GameObject when the scene has none.
/// </summary>
public class AutoCreateSingletonMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
    public static new T Instance
    {
        get
        {
            var instance = SingletonMonoBehaviour<T>.Instance;
            return instance != null ? instance : new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
