// Stand-in for Unity's Resources, reading EngineHost.ResourcesRoot: ScriptableObjects from .json, TextAssets, placeholder Sprites, prefabs from the host's builders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Load(path) finds, in order: a prefab registered with EngineHost.RegisterPrefab; `path.json`
	/// (a ScriptableObject of the class named by its "m_Script" field, or of the requested type);
	/// `path.xml` / `path.txt` (TextAsset); `path.png` (a blank Sprite or Texture2D). Assets are
	/// cached per path, so each load returns the same object. Otherwise null.
	/// </summary>
	public static class Resources
	{
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> scriptTypes = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>For EngineHost.Reset: the cached assets are destroyed silently, so old references equal null.</summary>
		internal static void ClearCache()
		{
			foreach (Object asset in cache.Values)
			{
				if ((object)asset != null)
					EngineHost.ForgetSilently(asset);
			}
			cache.Clear();
		}

		private static Object Load(string path, Type type)
		{
			Object asset;
			Func<GameObject> builder;
			if (type.IsAssignableFrom(typeof(GameObject)) && EngineHost.prefabBuilders.TryGetValue(path, out builder))
			{
				if (Cached(path + "|prefab", out asset))
					return asset;
				EngineHost.prefabBuildDepth++;
				try
				{
					asset = builder();
				}
				catch (Exception e)
				{
					EngineHost.LogException(e);
				}
				finally
				{
					EngineHost.prefabBuildDepth--;
				}
				cache[path + "|prefab"] = asset;
				return asset;
			}
			string file = Path.Combine(EngineHost.ResourcesRoot ?? "", path);
			if ((type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)) && File.Exists(file + ".json"))
			{
				if (Cached(path + "|json", out asset))
					return type.IsInstanceOfType(asset) ? asset : null;
				string json = File.ReadAllText(file + ".json");
				Type soType = ScriptType(json);
				if (soType == null || !type.IsAssignableFrom(soType))
					soType = type;
				if (soType.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(soType))
				{
					EngineHost.Log("Resources.Load: no ScriptableObject class for " + path + ".json");
					return null;
				}
				ScriptableObject so = ScriptableObject.CreateInstance(soType);
				so.name = Path.GetFileName(path);
				JsonUtility.FromJsonOverwrite(json, so);
				cache[path + "|json"] = so;
				return so;
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				foreach (string ext in new string[] { ".xml", ".txt" })
				{
					if (!File.Exists(file + ext))
						continue;
					if (Cached(path + "|text", out asset))
						return asset;
					TextAsset text = new TextAsset(File.ReadAllText(file + ext));
					text.name = Path.GetFileName(path);
					cache[path + "|text"] = text;
					return text;
				}
			}
			if (File.Exists(file + ".png"))
			{
				if (type == typeof(Sprite))
				{
					if (Cached(path + "|sprite", out asset))
						return asset;
					Texture2D tex = (Texture2D)Load(path, typeof(Texture2D));
					Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					cache[path + "|sprite"] = sprite;
					return sprite;
				}
				if (type.IsAssignableFrom(typeof(Texture2D)))
				{
					if (Cached(path + "|texture", out asset))
						return asset;
					Texture2D tex = new Texture2D(1, 1);
					tex.name = Path.GetFileName(path);
					cache[path + "|texture"] = tex;
					return tex;
				}
			}
			return null;
		}

		private static bool Cached(string key, out Object asset)
		{
			return cache.TryGetValue(key, out asset) && asset != null;
		}

		/// <summary>The ScriptableObject class named by the JSON's "m_Script" string (simple name, any loaded assembly).</summary>
		private static Type ScriptType(string json)
		{
			string name = null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					JsonElement el;
					if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("m_Script", out el) && el.ValueKind == JsonValueKind.String)
						name = el.GetString();
				}
			}
			catch (JsonException)
			{
				return null;
			}
			if (string.IsNullOrEmpty(name))
				return null;
			Type found;
			if (scriptTypes.TryGetValue(name, out found))
				return found;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && t.Name == name && typeof(ScriptableObject).IsAssignableFrom(t))
						found = t;
				}
				if (found != null)
					break;
			}
			scriptTypes[name] = found;
			return found;
		}
	}
}
