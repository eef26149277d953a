using System;
using UnityEngine;

namespace RalvaBex
{
	/// <summary>
	/// Build texture arrays out of texture tile libraries, and set them globally.
	/// To be used with custom shaders that sample from the texture arrays.
	/// </summary>
	[ExecuteInEditMode]
	public class TextureTileManager : MonoBehaviour
	{
		/// <summary>
		/// Texture tile library imported from content pipeline.
		/// </summary>
		public TextureTileLibrary Library;
		public Texture2DArray[] PrebuiltTextureTileArrays;
		private Texture2DArray[] TextureTileArrays;

		void Awake()
		{
			UpdateTextureTileArrays();
		}

		/// <summary>
		/// Generates texture tile arrays from the currently set
		/// texture tile library and sets them globally for shader to use.
		/// </summary>
		public void UpdateTextureTileArrays()
		{
			GenerateTextureTileArrays();
			SetGlobalTextureTileArrays();
		}

		/// <summary>
		/// Creates Texture Array Assets from texture library and separates them by maps.
		/// </summary>
		void GenerateTextureTileArrays()
		{
			if (Library == null)
			{
				return;
			}

			// instantiate array of texture arrays
			TextureTileArrays = new Texture2DArray[3];

			// continue for each array type (albedo, normal, etc.) for the library
			for (int q = 0; q < TextureTileArrays.Length; q++)
			{
				// A prebuilt array is used only when its slot exists and the object is alive, so a
				// shorter or partly empty prebuilt list falls back to building the missing maps.
				bool prebuilt = PrebuiltTextureTileArrays != null 
					&& q < PrebuiltTextureTileArrays.Length 
					&& PrebuiltTextureTileArrays[q];
				if (prebuilt)
				{
					// Use serialized prebuilt array
					TextureTileArrays[q] = PrebuiltTextureTileArrays[q];
				}
				else
				{
					// Generate texture arrays from library

					// Check that array is not empty
					int len = Library.Tiles.Length;
					if (len == 0)
					{
						continue;
					}

					//Texture source to copy stats from (takes the first tile in the library)
					Texture2D first = Library.Tiles[0].Textures[q];

					// Check for null texture
					if (first == null)
						continue;

					// Create texture array with number of textures in library
					TextureTileArrays[q] = new Texture2DArray(first.width,
															  first.height,
															  len,
															  first.format,
															  mipChain: true,
															  linear: !Library.sRGB[q]);
					// Manager sets the global shader texture under this name, cut at the first
					// '.', so an Identifier containing a dot shortens the property name.
					TextureTileArrays[q].name = Library.Identifier + TextureTile.Suffixes[q];

					// Apply library's preferred stats
					TextureTileArrays[q].wrapMode = Library.WrapMode;
					TextureTileArrays[q].mipMapBias = Library.MipMapBias;
					TextureTileArrays[q].filterMode = Library.FilterMode;
					TextureTileArrays[q].anisoLevel = Library.AnisoLevel;

					// copy textures from each tile to arrays
					for (int i = 0; i < len; i++)
					{
						// Tiles with a null texture are skipped, leaving that slice unfilled
						// rather than shifting later tiles down, so slice i always matches tile i.
						Texture2D src = Library.Tiles[i].Textures[q];

						// Check for null texture
						if (src == null)
							continue;

						//Copy all mip levels
						for(int mip = 0; mip < src.mipmapCount; ++mip)
						{
							// The copy assumes each tile matches the first tile's size, format and
							// mip count. The first tile sets the array dimensions.
							if(PlatformUtil.UsingMetal)
							{
								// Unity does not support CopyTexture on metal platform, so we have to read pixels.
								// Mip-level has to be read from Texture2D directly and cannot be computed on Texture2DArray.
								TextureTileArrays[q].SetPixels(src.GetPixels(mip), i, mip);
							}
							else
							{

								Graphics.CopyTexture(srcTexture: src,
													 srcElement: 0,
													 srcMip: mip,
													 dstTexture: TextureTileArrays[q],
													 dstElement: i,
													 dstMip: mip);
							}
						}
					}

					//Repeat sampling at the edges of the texture array
					TextureTileArrays[q].wrapMode = TextureWrapMode.Repeat;
					// This overrides the library's WrapMode set above for built arrays, while
					// prebuilt arrays keep their own settings.
					TextureTileArrays[q].wrapModeU = TextureWrapMode.Repeat;
					TextureTileArrays[q].wrapModeV = TextureWrapMode.Repeat;
					TextureTileArrays[q].wrapModeW = TextureWrapMode.Repeat;

					// Only the SetPixels path writes into CPU memory, so only it needs Apply to
					// upload. CopyTexture already writes on the GPU.
					if (PlatformUtil.UsingMetal)
					{
						TextureTileArrays[q].Apply();
					}
				}
			}
		}

		/// <summary>
		/// Sets the texture tile arrays globally for use in shaders.
		/// </summary>
		void SetGlobalTextureTileArrays()
		{
			if(TextureTileArrays != null)
			{
				foreach (Texture2DArray arr in TextureTileArrays)
				{
					if (arr)
					{
						// For example, "Terrain.v2_Albedo" becomes global "Terrain".
						string prop = arr.name.Split('.')[0];	//Unity does not set globals for variables with '.' in them
						Shader.SetGlobalTexture(prop, arr);
					}
				}
			}
		}

		/// <summary>
		/// Saves the current texture arrays to the project assets, for potential production bundling.
		/// </summary>
		public void SaveToAssets()
		{
			Debug.LogError("Not in Unity Editor environment. Can't save data to asset.");
		}
	}
}
