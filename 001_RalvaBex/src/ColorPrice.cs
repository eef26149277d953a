/*
 * Pairs a Unity color with an integer price as one value.
 */
using UnityEngine;

public struct ColorPrice
{
	public Color color;
	public int price;
}
