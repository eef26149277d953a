// Stand-in for UnityEngine rendering (Renderer, Material, Shader, textures, Mesh, Sprite, Font, Light, Gizmos): stores what it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Trilinear }
	public enum TextureWrapMode { Repeat }
	public enum TextureFormat { RGBA32 }
	public enum MeshTopology { Points }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material[] sharedMaterials { get; set; } = new Material[0];
		Material instance;
		int instanceOwner;

		// Like the engine, reading material first gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (sharedMaterials.Length == 0 || sharedMaterials[0] == null) return null;
				if (instanceOwner != GetInstanceID() || !ReferenceEquals(instance, sharedMaterials[0]))
				{
					instance = Instantiate(sharedMaterials[0]);
					instanceOwner = GetInstanceID();
					sharedMaterials[0] = instance;
				}
				return instance;
			}
			set { sharedMaterials = new[] { value }; }
		}
		public Bounds bounds { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		OwnDictionary<int, object> values;
		OwnDictionary<string, bool> keywords;
		public void SetFloat(string name, float value) { values.Of(this)[Shader.PropertyToID(name)] = value; }
		public void SetColor(int nameID, Color value) { values.Of(this)[nameID] = value; }
		public void SetTexture(string name, Texture value) { values.Of(this)[Shader.PropertyToID(name)] = value; }
		public void SetTextureScale(string name, Vector2 value) { values.Of(this)[Shader.PropertyToID(name + "_ST")] = value; }
		public void EnableKeyword(string keyword) { keywords.Of(this)[keyword] = true; }
		public void DisableKeyword(string keyword) { keywords.Of(this).Remove(keyword); }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<int, object> globals = new Dictionary<int, object>();
		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
			return id;
		}
		public static void SetGlobalFloat(int id, float value) { globals[id] = value; }
		public static void SetGlobalInt(string name, int value) { globals[PropertyToID(name)] = value; }
		public static void SetGlobalVector(int id, Vector4 value) { globals[id] = value; }
		public static void SetGlobalTexture(int id, Texture value) { globals[id] = value; }
		public static void SetGlobalTexture(string name, Texture value) { globals[PropertyToID(name)] = value; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public TextureWrapMode wrapModeU { get; set; }
		public TextureWrapMode wrapModeV { get; set; }
		public TextureWrapMode wrapModeW { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		internal static int MipCount(int w, int h, bool mipChain)
		{
			int n = 1;
			while (mipChain && (w > 1 || h > 1)) { w = Math.Max(1, w / 2); h = Math.Max(1, h / 2); n++; }
			return n;
		}
	}

	// Keeps its raw bytes, 4 a pixel (RGBA32), at mip 0; the smaller mips read blank.
	public class Texture2D : Texture
	{
		byte[] raw;
		public TextureFormat format { get; private set; }
		public static Texture2D whiteTexture { get; } = White();
		public int mipmapCount { get; private set; }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear = false)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			mipmapCount = MipCount(width, height, mipChain);
			raw = new byte[width * height * 4];
		}

		static Texture2D White()
		{
			Texture2D white = new Texture2D(4, 4, TextureFormat.RGBA32, false);
			Array.Fill(white.raw, (byte)255);
			return white;
		}

		public byte[] GetRawTextureData() { return (byte[])raw.Clone(); }
		public void LoadRawTextureData(byte[] data) { raw = (byte[])data.Clone(); }
		public void Apply() { }

		public Color[] GetPixels(int miplevel = 0)
		{
			int w = Math.Max(1, width >> miplevel), h = Math.Max(1, height >> miplevel);
			Color[] colors = new Color[w * h];
			if (miplevel != 0 || raw.Length < colors.Length * 4) return colors;
			for (int i = 0, o = 0; i < colors.Length; i++, o += 4)
				colors[i] = new Color(raw[o] / 255f, raw[o + 1] / 255f, raw[o + 2] / 255f, raw[o + 3] / 255f);
			return colors;
		}
	}

	public class Texture2DArray : Texture
	{
		OwnDictionary<(int, int), Color[]> pixels;
		/// <summary>
		/// In this stub, depth, textureFormat, mipChain and linear are not kept, unlike Unity,
		/// where the array keeps its depth and format.
		/// </summary>
		public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain, bool linear = false)
		{
			this.width = width;
			this.height = height;
		}

		public void SetPixels(Color[] colors, int arrayElement, int miplevel = 0) { pixels.Of(this)[(arrayElement, miplevel)] = (Color[])colors.Clone(); }
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
	}

	public static class Graphics
	{
		/// <summary>
		/// In this stub, only a Texture2D source with a Texture2DArray destination is copied,
		/// through GetPixels, so a source mip above 0 arrives blank; any other pair does nothing,
		/// unlike Unity, which copies between any compatible textures.
		/// </summary>
		public static void CopyTexture(Texture srcTexture, int srcElement, int srcMip, Texture dstTexture, int dstElement, int dstMip)
		{
			if (srcTexture is Texture2D src && dstTexture is Texture2DArray dst)
				dst.SetPixels(src.GetPixels(srcMip), dstElement, dstMip);
		}
	}

	public class Sprite : Object
	{
		/// <summary>
		/// In this stub, the texture, rect and pivot are ignored and an empty sprite is returned,
		/// unlike Unity, whose sprite keeps them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}

	public class Font : Object
	{
		public static string[] GetOSInstalledFontNames() { return new string[0]; }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font { name = fontname }; }
	}

	public class Mesh : Object
	{
		/// <summary>
		/// These properties hand out and store the array itself, so writing into a returned array
		/// changes the mesh, unlike Unity, whose getters return a copy and whose setters copy in.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public Bounds bounds { get; set; }
		int[] indices = new int[0];
		MeshTopology topology;

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			colors32 = new Color32[0];
			indices = new int[0];
		}
		public void MarkDynamic() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
		public void RecalculateNormals() { }
		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			this.indices = (int[])indices.Clone();
			this.topology = topology;
		}
		public void UploadMeshData(bool markNoLongerReadable) { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	// Drawing does nothing; matrix and colour are kept.
	public static class Gizmos
	{
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawMesh(Mesh mesh) { }
		public static void DrawWireMesh(Mesh mesh) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
	}
}
