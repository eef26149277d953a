// Stand-in for TOD_AtmosphereParameters: plain values.
using System;

[Serializable]
public class TOD_AtmosphereParameters
{
	public float Fogginess = 0f;
	public float Brightness = 1f;
}
