using System;
using UnityEngine;

namespace RalvaBex
{
	/// <summary>
	/// One terrain texture of a TextureTileLibrary: its three maps, one per texture array.
	/// </summary>
	[Serializable]
	public class TextureTile
	{
		/// <summary>
		/// Appended to the library identifier to name each of the three texture arrays.
		/// </summary>
		public static string[] Suffixes = { "_Albedo", "_Normal", "_Mask" };

		public string Name;
		public Texture2D[] Textures = new Texture2D[3];
	}
}
