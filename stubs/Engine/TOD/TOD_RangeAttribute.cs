// Stand-in for TOD_RangeAttribute: an inspector range, stored only.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class TOD_RangeAttribute : Attribute
{
	public readonly float min;
	public readonly float max;

	public TOD_RangeAttribute(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}
