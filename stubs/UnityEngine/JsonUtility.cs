// Stand-in for Unity's JsonUtility on System.Text.Json: Unity's serialization rules (public and [SerializeField] fields, [Serializable] nested classes, lists, arrays, enums as numbers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	/// <summary>Fields holding UnityEngine.Object references are skipped, as are dictionaries, delegates and non-[Serializable] classes.</summary>
	public static class JsonUtility
	{
		private const int MaxDepth = 10;

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			JsonSerializerOptions options = new JsonSerializerOptions
			{
				WriteIndented = prettyPrint,
				Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
			};
			return WriteObject(obj, 0).ToJsonString(options);
		}

		public static T FromJson<T>(string json)
		{
			// Any type with a constructor is created here, UnityEngine.Object types such as
			// MonoBehaviour included. Unity's FromJson rejects those types with an
			// ArgumentException and expects FromJsonOverwrite on an existing instance instead.
			object obj = typeof(T).IsValueType ? Activator.CreateInstance(typeof(T)) : Activator.CreateInstance(typeof(T), true);
			obj = ReadObject(Parse(json), obj, typeof(T), 0);
			return (T)obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (objectToOverwrite == null)
				throw new ArgumentNullException("objectToOverwrite");
			ReadObject(Parse(json), objectToOverwrite, objectToOverwrite.GetType(), 0);
		}

		private static JsonElement Parse(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(JsonElement);
			// Malformed text throws System.Text.Json's JsonException here, where Unity's
			// JsonUtility throws an ArgumentException for a JSON parse error.
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
				return doc.RootElement.Clone();
		}

		/// <summary>Instance fields Unity serializes, base class first, leaving out the engine's own Object bookkeeping.</summary>
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			return SerializedFields(type, false);
		}

		/// <summary>With objectRefs, fields holding UnityEngine.Object references (or lists/arrays of them) are included.</summary>
		internal static List<FieldInfo> SerializedFields(Type type, bool objectRefs)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly)
					break;
				chain.Insert(0, t);
			}
			List<FieldInfo> fields = new List<FieldInfo>();
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
						continue;
					if (!IsSerializableType(f.FieldType, objectRefs))
						continue;
					fields.Add(f);
				}
			}
			return fields;
		}

		private static bool IsSerializableType(Type t, bool objectRefs)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(t))
				return objectRefs;
			if (typeof(Delegate).IsAssignableFrom(t))
				return false;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), objectRefs);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(t.GetGenericArguments()[0], objectRefs);
			if (t.IsGenericType || t.IsInterface || t.IsAbstract || t == typeof(object) || t == typeof(decimal))
				return false;
			if (t.IsValueType && t.Namespace == "UnityEngine")
				return true;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		// ---------------------------------------------------------------- writing

		private static JsonObject WriteObject(object obj, int depth)
		{
			JsonObject o = new JsonObject();
			if (depth > MaxDepth)
				return o;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
				o[f.Name] = WriteValue(f.GetValue(obj), f.FieldType, depth + 1);
			return o;
		}

		private static JsonNode WriteValue(object value, Type type, int depth)
		{
			if (type == typeof(string))
				return JsonValue.Create((string)value ?? "");
			if (type.IsEnum)
				return JsonValue.Create(Convert.ToInt64(value));
			if (type == typeof(bool))
				return JsonValue.Create((bool)value);
			if (type == typeof(float))
				return JsonValue.Create((float)value);
			if (type == typeof(double))
				return JsonValue.Create((double)value);
			if (type.IsPrimitive)
			{
				if (type == typeof(char))
					return JsonValue.Create(Convert.ToInt32(value));
				if (type == typeof(ulong))
					return JsonValue.Create((ulong)value);
				return JsonValue.Create(Convert.ToInt64(value));
			}
			if (type.IsArray || type.IsGenericType)
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				JsonArray array = new JsonArray();
				if (value != null)
				{
					foreach (object item in (IEnumerable)value)
						array.Add(WriteValue(item, element, depth + 1));
				}
				return array;
			}
			if (value == null)
				value = NewInstance(type);
			if (value == null)
				return new JsonObject();
			if (type.IsValueType && type.Namespace == "UnityEngine" && !type.IsDefined(typeof(SerializableAttribute), false))
				return WriteStruct(value);
			return WriteObject(value, depth);
		}

		// Unity's own structs (Vector2, Vector3, Color, Quaternion...): their public fields.
		private static JsonObject WriteStruct(object value)
		{
			JsonObject o = new JsonObject();
			foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				o[f.Name] = WriteValue(f.GetValue(value), f.FieldType, 0);
			return o;
		}

		// ---------------------------------------------------------------- reading

		private static object ReadObject(JsonElement json, object target, Type type, int depth)
		{
			if (json.ValueKind != JsonValueKind.Object || depth > MaxDepth)
				return target;
			List<FieldInfo> fields = type.IsValueType && type.Namespace == "UnityEngine" && !type.IsDefined(typeof(SerializableAttribute), false)
				? new List<FieldInfo>(type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				: SerializedFields(type);
			foreach (FieldInfo f in fields)
			{
				JsonElement value;
				if (!json.TryGetProperty(f.Name, out value))
					continue;
				object current = f.GetValue(target);
				object read;
				if (TryRead(value, f.FieldType, current, depth + 1, out read))
					f.SetValue(target, read);
			}
			return target;
		}

		private static bool TryRead(JsonElement json, Type type, object current, int depth, out object result)
		{
			result = null;
			try
			{
				if (type == typeof(string))
				{
					if (json.ValueKind == JsonValueKind.Null)
						return true;
					result = json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
					return true;
				}
				if (type == typeof(bool))
				{
					if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False)
						result = json.GetBoolean();
					else if (json.ValueKind == JsonValueKind.Number)
						result = json.GetDouble() != 0;
					else
						return false;
					return true;
				}
				if (type.IsEnum)
				{
					if (json.ValueKind == JsonValueKind.Number)
						result = Enum.ToObject(type, json.GetInt64());
					else if (json.ValueKind == JsonValueKind.String)
						result = Enum.Parse(type, json.GetString(), true);
					else
						return false;
					return true;
				}
				if (type.IsPrimitive)
				{
					if (json.ValueKind != JsonValueKind.Number)
						return false;
					if (type == typeof(float) || type == typeof(double))
						result = Convert.ChangeType(json.GetDouble(), type);
					else if (type == typeof(ulong))
						result = json.GetUInt64();
					else
						result = Convert.ChangeType(json.GetDecimal(), type);
					return true;
				}
				if (type.IsArray || type.IsGenericType)
				{
					if (json.ValueKind != JsonValueKind.Array)
						return false;
					Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					List<object> items = new List<object>();
					foreach (JsonElement item in json.EnumerateArray())
					{
						object read;
						items.Add(TryRead(item, element, null, depth + 1, out read) ? read : Default(element));
					}
					if (type.IsArray)
					{
						Array array = Array.CreateInstance(element, items.Count);
						for (int i = 0; i < items.Count; i++)
							array.SetValue(items[i], i);
						result = array;
					}
					else
					{
						IList list = (IList)Activator.CreateInstance(type);
						foreach (object item in items)
							list.Add(item);
						result = list;
					}
					return true;
				}
				if (json.ValueKind != JsonValueKind.Object)
					return false;
				object target = current ?? NewInstance(type);
				if (target == null)
					return false;
				result = ReadObject(json, target, type, depth);
				return true;
			}
			catch (Exception e)
			{
				if (e is FormatException || e is InvalidOperationException || e is OverflowException || e is ArgumentException)
					return false;
				throw;
			}
		}

		private static object Default(Type type)
		{
			if (type == typeof(string))
				return "";
			return type.IsValueType ? Activator.CreateInstance(type) : NewInstance(type);
		}

		private static object NewInstance(Type type)
		{
			if (type.IsValueType)
				return Activator.CreateInstance(type);
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return null;
			return Activator.CreateInstance(type, true);
		}
	}
}
