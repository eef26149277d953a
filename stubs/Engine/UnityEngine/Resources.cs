// Stand-in for UnityEngine.Resources and TextAsset: data files under the output's Resources/ folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text => Encoding.UTF8.GetString(m_Bytes);
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
		internal static void ClearCache() => s_Cache.Clear();

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			if (s_Cache.TryGetValue((path, type), out Object o) && o != null) return o;
			o = Read(path, type);
			if (o != null) { o.name = Path.GetFileName(path); s_Cache[(path, type)] = o; }
			return o;
		}

		static Object Read(string path, Type type)
		{
			// In this stub, sprites and textures are made without any file, and a texture is a
			// blank 0 by 0 Texture2D, unlike Unity, which loads the asset or returns null when
			// there is none.
			if (type == typeof(Sprite)) return new Sprite();
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(0, 0, TextureFormat.RGBA32, false);
			string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string file = null;
			foreach (string ext in new[] { ".json", ".txt", ".bytes" })
				if (File.Exists(baseName + ext)) { file = baseName + ext; break; }
			if (file == null) return null;
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && file.EndsWith(".json"))
			{
				string json = File.ReadAllText(file);
				return ScriptableObject.CreateInstance(type, so => JsonUtility.FromJsonOverwriteAsset(json, so));
			}
			if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset(File.ReadAllBytes(file));
			return null;
		}

		public static void UnloadAsset(Object assetToUnload) { }
	}
}
