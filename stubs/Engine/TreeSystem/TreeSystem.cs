// Stand-in for TreeSystem: the tree renderer; Instance is set in Awake and SetCamera stores the camera.
using UnityEngine;

public class TreeSystem : MonoBehaviour
{
	public static TreeSystem Instance { get; private set; }

	public Camera Camera { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	public void SetCamera(Camera camera)
	{
		Camera = camera;
	}
}
