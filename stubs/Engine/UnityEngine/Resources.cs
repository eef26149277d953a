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
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text => Encoding.UTF8.GetString(m_Bytes);
		public byte[] bytes => m_Bytes;
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
		internal static void ClearCache() => s_Cache.Clear();

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			if (s_Cache.TryGetValue((path, type), out Object o) && o != null) return o;
			o = Read(path, type);
			if (o != null) { o.name = Path.GetFileName(path); s_Cache[(path, type)] = o; }
			return o;
		}

		static Object Read(string path, Type type)
		{
			string tn = type.FullName;
			if (tn == "UnityEngine.Texture2D" || tn == "UnityEngine.Sprite" || tn == "UnityEngine.Texture")
			{
				Type t = tn == "UnityEngine.Texture" ? type.Assembly.GetType("UnityEngine.Texture2D") : type;
				return t.GetConstructor(Type.EmptyTypes) != null ? (Object)Activator.CreateInstance(t)
					: (Object)Activator.CreateInstance(t, 2, 2);
			}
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
