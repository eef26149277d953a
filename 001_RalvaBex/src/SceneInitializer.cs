using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a scene's start-up open while any component that called WaitForCompletion(id) has not yet
/// called Complete(id). A scene switch ends only when every initializer has completed.
/// </summary>
public class SceneInitializer : MonoBehaviour
{
    private static readonly List<SceneInitializer> initializers = new List<SceneInitializer>();
    private readonly List<string> pending = new List<string>();

    public bool IsCompleted { get { return pending.Count == 0; } }

    public static bool AllCompleted
    {
        get
        {
            initializers.RemoveAll(i => i == null);
            return initializers.TrueForAll(i => i.IsCompleted);
        }
    }

    private void Awake()
    {
        initializers.Add(this);
    }

    private void OnDestroy()
    {
        initializers.Remove(this);
    }

    public void WaitForCompletion(string id)
    {
        pending.Add(id);
    }

    public void Complete(string id)
    {
        pending.Remove(id);
        Debug.Log(name + ": " + id + " started" + (IsCompleted ? ", all started" : ""));
    }
}
