// Stand-in for TreeSystem: the tree renderer; Instance is set in Awake; SetCamera does nothing, as no trees are drawn.
using UnityEngine;

public class TreeSystem : MonoBehaviour
{
	public static TreeSystem Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	public void SetCamera(Camera camera) { }
}
