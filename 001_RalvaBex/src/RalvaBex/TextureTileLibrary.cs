using System;
using UnityEngine;

namespace RalvaBex
{
	/// <summary>
	/// Library to store texture tile data imported from content pipeline,
	/// for the purpose of building texture arrays at runtime.
	/// </summary>
	[CreateAssetMenu(fileName = "TextureTiles", menuName = "Sample Studio/RalvaBex/Texture Tile Library", order = 2)]
	public class TextureTileLibrary : ScriptableObject
	{
		/// <summary>
		/// String identifier for the library. Prepended to array sampler name.
		/// </summary>
		public string Identifier;

		/// <summary>
		/// Array of texture tiles used to build texture arrays.
		/// </summary>
		public TextureTile[] Tiles;

		public FilterMode FilterMode = FilterMode.Trilinear;

		public TextureWrapMode WrapMode;

		public float MipMapBias;

		public int AnisoLevel = 3;

		/// <summary>
		/// If true, this texture array is using sRGB gamma values.
		/// </summary>
		public bool[] sRGB;

		/// <summary>
		/// Return tile position in array if name is found in the list, else return -1.
		/// </summary>
		/// <returns>The index by name.</returns>
		/// <param name="name">name of tile to find.</param>
		public int FindIndexByName(string name)
		{
			for (int q = 0; q < Tiles.Length; q++)
			{
				// Comparison is exact and case-sensitive; with duplicate names the first match
				// wins.
				if (Tiles[q].Name == name)
				{
					return q;
				}
			}
			Debug.LogWarningFormat("Texture Tile '{0}' not found", name);
			// Callers get -1 for a missing name, so check for it before indexing Tiles.
			return -1;
		}

		/// <summary>
		/// Every tile keeps exactly three texture slots and sRGB three flags, one per map index
		/// used by the manager. A wrong length is replaced by a new empty array, which drops any
		/// textures already assigned.
		/// </summary>
		void OnValidate()
		{
			foreach (TextureTile tile in Tiles)
			{
				// check for null in tile arrays
				if (tile.Textures.Length != 3)
				{
					tile.Textures = new Texture2D[3];
				}
			}

			// check for empty bool array
			if (sRGB.Length != 3)
			{
				sRGB = new bool[3];
			}
		}
	}
}
