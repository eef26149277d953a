// Stand-in for the TOD_Camera component: holds the sky it follows, draws nothing.
using UnityEngine;

public class TOD_Camera : MonoBehaviour
{
	public TOD_Sky sky;
}
