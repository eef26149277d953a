// Stand-in for UnityEngine.JsonUtility on Newtonsoft.Json: the engine's serializable fields only.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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
		static readonly JsonSerializerSettings s_AssetSettings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(true),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
		};

		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			// An array or list passed in is written as a JSON array here; Unity serializes only an
			// object's fields and gives "{}" for it.
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
		}
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Text that is a JSON array, or a target type derived from UnityEngine.Object, is not
			// refused here; Unity throws ArgumentException for both.
			return JsonConvert.DeserializeObject(json, type, s_Settings);
		}

		// An asset file: a field holding ScriptableObjects (or a list of them) is given as nested objects, each a
		// sub-asset made with CreateInstance; "$type" names the class where the field's type is abstract, "name" sets
		// the sub-asset's name.
		internal static void FromJsonOverwriteAsset(string json, object asset) => JsonConvert.PopulateObject(json, asset, s_AssetSettings);

		sealed class SubAssetConverter : JsonConverter
		{
			public override bool CanConvert(Type t) => typeof(ScriptableObject).IsAssignableFrom(t);
			public override bool CanWrite => false;
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
			public override object ReadJson(JsonReader reader, Type objectType, object existing, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null) return null;
				JObject jo = JObject.Load(reader);
				Type t = objectType;
				if (jo.Property("$type")?.Value is JToken tn)
				{
					foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
						if (a.GetType((string)tn) is Type found) { t = found; break; }
					jo.Remove("$type");
				}
				string name = (string)jo["name"] ?? "";
				jo.Remove("name");
				ScriptableObject so = ScriptableObject.CreateInstance(t, o => serializer.Populate(jo.CreateReader(), o));
				so.name = name;
				return so;
			}
		}

		// The engine's rules: public fields and [SerializeField] non-public ones, base classes first; no properties,
		// no [NonSerialized], no engine-object references, only types the engine serializes.
		sealed class FieldResolver : DefaultContractResolver
		{
			readonly bool m_SubAssets;
			public FieldResolver(bool subAssets = false) { m_SubAssets = subAssets; IgnoreSerializableInterface = true; IgnoreSerializableAttribute = true; }

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var chain = new List<Type>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
				var list = new List<MemberInfo>();
				foreach (Type t in chain)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (Supported(f.FieldType) || m_SubAssets && SubAsset(f.FieldType)))
							list.Add(f);
				return list;
			}

			static bool SubAsset(Type t)
			{
				if (t.IsArray) return t.GetArrayRank() == 1 && SubAsset(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SubAsset(t.GetGenericArguments()[0]);
				return typeof(ScriptableObject).IsAssignableFrom(t);
			}

			protected override JsonContract CreateContract(Type objectType)
			{
				JsonContract c = base.CreateContract(objectType);
				if (m_SubAssets && typeof(ScriptableObject).IsAssignableFrom(objectType)) c.Converter = s_SubAssetConverter;
				return c;
			}
			static readonly SubAssetConverter s_SubAssetConverter = new SubAssetConverter();

			static bool Supported(Type t)
			{
				if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
				// A list or array whose element is itself a list or array passes this check and is
				// written here; Unity does not serialize such nested containers and leaves the
				// field out.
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
				// The engine makes a class without a parameterless constructor without running any constructor.
				if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
					c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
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
