using System;

namespace RalvaBex
{
	/// <summary>
	/// A fixed value to paint, e.g. Farmland.TILE_TEXTURE_INDEX_PLOWED or a field index.
	/// </summary>
	[Serializable]
	public class Swatch : ISwatch
	{
		public int Value;

		public Swatch(int value)
		{
			Value = value;
		}

		public int Sample
		{
			get { return Value; }
		}
	}
}
