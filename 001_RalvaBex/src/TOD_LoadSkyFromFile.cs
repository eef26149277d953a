/*
 * At Start, loads sky parameters from a text asset into the given sky, or into TOD_Sky.Instance if
 * none is set.
 */
using UnityEngine;

public class TOD_LoadSkyFromFile : MonoBehaviour
{
	public TOD_Sky sky;
	public TextAsset textAsset;


	protected void Start()
	{
		if (! sky)
			sky = TOD_Sky.Instance;

		if (textAsset)
			sky.LoadParameters(textAsset.text);
	}
}
