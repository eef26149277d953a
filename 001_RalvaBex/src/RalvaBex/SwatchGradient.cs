using System;
using UnityEngine;

namespace RalvaBex
{
	/// <summary>
	/// Picks the value to paint from the terrain under the pixel: Farmland sets Input to the height
	/// or the normal's y (slope), and Sample maps Input from Min..Max evenly onto Values.
	/// </summary>
	[Serializable]
	public class SwatchGradient : ISwatch
	{
		public enum GradientType
		{
			Height,
			Slope
		}

		public GradientType Type;
		public float Min = 0f;
		public float Max = 1f;
		public int[] Values = new int[0];

		[NonSerialized]
		public float Input;

		public int Sample
		{
			get
			{
				int step = Mathf.FloorToInt((Input - Min) / (Max - Min) * Values.Length);
				return Values[Mathf.Clamp(step, 0, Values.Length - 1)];
			}
		}
	}
}
