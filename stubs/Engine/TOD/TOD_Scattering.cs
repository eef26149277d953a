// Stand-in for the TOD_Scattering camera effect: plain values, draws nothing.
using UnityEngine;

public class TOD_Scattering : MonoBehaviour
{
	public float GlobalDensity = 0.001f;
}
