using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the managers that live once in a scene. It never creates an instance: the instance
/// registers itself in Awake and clears itself in OnDestroy, so Instance is null until then.
/// </summary>
public abstract class SingleSceneSingleton<T> : MonoBehaviour where T : SingleSceneSingleton<T>
{
    private static T instance;

    public static T Instance { get { return instance; } }

    public static bool Exists { get { return instance != null; } }

    /// <summary>
    /// Yields until an instance has registered; its data may still be loading.
    /// </summary>
    public static IEnumerator WaitForLoaded()
    {
        while (instance == null)
        {
            yield return null;
        }
    }

    protected void SetInstance(T value)
    {
        instance = value;
    }

    protected virtual void Awake()
    {
        SetInstance((T)this);
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
