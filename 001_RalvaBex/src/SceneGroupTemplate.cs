using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of scenes loaded together (the main menu, the game); ActiveScene is the one made active.
/// </summary>
[CreateAssetMenu]
public class SceneGroupTemplate : ScriptableObject
{
    [SerializeField]
    private string activeScene;
    [SerializeField]
    private List<string> scenes = new List<string>();

    public string ActiveScene { get { return activeScene; } }

    public List<string> Scenes { get { return scenes; } }
}
