/*
 * Pushes wind settings to global shader values and to the WindZone on the same object. These are
 * the strength, an optional wind texture, and a vector with scale in xy and speed in zw. All of
 * them are applied at Start and on each inspector validation. Setting Strength later updates only
 * the strength.
 */
using UnityEngine;

[RequireComponent(typeof(WindZone))]
public class WindController : MonoBehaviour
{
	[SerializeField]
	private Texture2D texture;

	private WindZone windZone;

	[SerializeField]
	private float strength = 0.15f;
	[SerializeField]
	private Vector2 scale = Vector2.one;
	[SerializeField]
	private Vector2 speed = Vector2.one;

	public float Strength
	{
		set
		{
			strength = value;
			SetGlobalStrength();
		}
	}


	private void Awake()
	{
		windZone = GetComponent<WindZone>();
	}

	private void Start()
	{
		SetGlobals();
	}

	private void SetGlobals()
	{
		SetGlobalStrength();

		if (texture)
			Shader.SetGlobalTexture(RFSHashes.WIND_TEXTURE, texture);

		Shader.SetGlobalVector(RFSHashes.WIND_PARAMETERS, new Vector4(scale.x, scale.y, speed.x, speed.y));
	}

	private void SetGlobalStrength()
	{
		Shader.SetGlobalFloat(RFSHashes.WIND_STRENGTH, strength);

		// OnValidate can run before Awake has assigned windZone, so it is checked first.
		if (windZone)
			windZone.windMain = strength;
	}

	private void OnValidate()
	{
		SetGlobals();
	}
}
