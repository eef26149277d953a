using UnityEngine;

/// <summary>
/// Base of DataManager: Instance finds an existing object of the type, or is null when there is
/// none. It never creates one.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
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
}
