// Stand-in for TOD_CloudParameters: plain values.
using System;

[Serializable]
public class TOD_CloudParameters
{
	public float Coverage = 0.5f;
	public float Opacity = 1f;
	public float Brightness = 1f;
}
