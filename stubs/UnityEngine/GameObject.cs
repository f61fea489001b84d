// Stand-in for Unity's GameObject (headless): components, activation with lifecycle, Find by name or "A/B/C" path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool isAsset;
		internal bool dontDestroyOnLoad;

		public int layer { get; set; }

		/// <summary>Unity's tag; "MainCamera" marks the camera Camera.main returns.</summary>
		public string tag { get; set; }

		public GameObject(string name)
		{
			objectName = name;
			tag = "Untagged";
			EngineHost.RegisterGameObject(this);
			m_Transform = new Transform();
			EngineHost.AttachComponent(this, m_Transform);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf)
					return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			EngineHost.SetActive(this, value);
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < components.Count; i++)
			{
				Component c = components[i];
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T GetComponentInChildren<T>()
		{
			return m_Transform.GetComponentInChildren<T>();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return EngineHost.AddComponent(this, componentType);
		}

		/// <summary>
		/// An active scene object by name, or by hierarchy path "A/B/C" (the path may start anywhere
		/// in the hierarchy unless it begins with '/', which means a root object).
		/// </summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			bool fromRoot = name[0] == '/';
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.objects)
			{
				if (go.destroyed || go.objectName != parts[parts.Length - 1] || !go.activeInHierarchy)
					continue;
				Transform t = go.m_Transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t.m_Parent;
					if (t == null || t.gameObject.objectName != parts[i])
					{
						match = false;
						break;
					}
				}
				if (match && (!fromRoot || t.m_Parent == null))
					return go;
			}
			return null;
		}
	}
}
