// Stand-in for UnityEngine.JsonUtility on Newtonsoft.Json: the engine's serializable fields only.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			FloatFormatHandling = FloatFormatHandling.DefaultValue,
		};

		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
		}
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			return JsonConvert.DeserializeObject(json, type, s_Settings);
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
		}

		// The engine's rules: public fields and [SerializeField] non-public ones, base classes first; no properties,
		// no [NonSerialized], no engine-object references, only types the engine serializes.
		sealed class FieldResolver : DefaultContractResolver
		{
			public FieldResolver() { IgnoreSerializableInterface = true; IgnoreSerializableAttribute = true; }

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var chain = new List<Type>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
				var list = new List<MemberInfo>();
				foreach (Type t in chain)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Supported(f.FieldType))
							list.Add(f);
				return list;
			}

			static bool Supported(Type t)
			{
				if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
				if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
				if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) return false;
				return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
				{
					c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
					c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				return c;
			}
		}
	}
}
