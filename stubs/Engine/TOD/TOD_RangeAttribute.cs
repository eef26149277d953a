// Stand-in for TOD_RangeAttribute: an inspector range; a marker only.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class TOD_RangeAttribute : Attribute
{
	public TOD_RangeAttribute(float min, float max) { }
}
