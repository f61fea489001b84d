// Helpers for the scene and prefab builders: objects, components and serialized fields, as a scene file holds them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		if (!active)
			go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Adds a component; its UnityEvent fields are never null, as after Unity's deserialization.
	/// </summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		for (Type t = typeof(T); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}
		return c;
	}

	/// <summary>
	/// Fills the component's null serialized fields of engine types with new children named after the field.
	/// </summary>
	public static T Fill<T>(T c) where T : Component
	{
		Fill(c, c.gameObject);
		return c;
	}

	/// <summary>
	/// Same for a plain serialized object (a list entry), its children going under parent.
	/// </summary>
	public static T Fill<T>(T data, GameObject parent)
	{
		object boxed = data;
		for (Type t = boxed.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
					continue;
				if (f.FieldType != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(f.FieldType) && IsEngineType(f.FieldType)))
					continue;
				if (f.GetValue(boxed) as UnityEngine.Object != null)
					continue;
				GameObject child = Go(f.Name, parent);
				f.SetValue(boxed, f.FieldType == typeof(GameObject) ? (object)child : Component(child, f.FieldType));
			}
		}
		return (T)boxed;
	}

	static bool IsEngineType(Type t)
	{
		return t.Assembly != typeof(SoundManager).Assembly;
	}

	static Component Component(GameObject go, Type type)
	{
		if (type.IsAssignableFrom(go.transform.GetType()))
			return go.transform;
		return go.AddComponent(type);
	}

	/// <summary>
	/// Sets a serialized field (private ones too) by name.
	/// </summary>
	public static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Fields);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	public static void Listen(UnityEvent e, UnityAction a)
	{
		e.AddListener(a);
	}

	/// <summary>
	/// A child object with a Button whose onClick calls the given method.
	/// </summary>
	public static GameObject Btn(GameObject parent, string name, UnityAction onClick)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<Image>();
		Listen(go.AddComponent<Button>().onClick, onClick);
		return go;
	}

	public static Text Label(GameObject parent, string name)
	{
		return Go(name, parent).AddComponent<Text>();
	}

	/// <summary>
	/// Children named "name i", each with a T, for the lists the scripts index.
	/// </summary>
	public static List<T> Many<T>(GameObject parent, string name, int count) where T : Component
	{
		List<T> list = new List<T>();
		for (int i = 0; i < count; i++)
			list.Add((T)Component(Go(name + " " + i, parent), typeof(T)));
		return list;
	}

	public static Sprite Icon(string name)
	{
		Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}
}
