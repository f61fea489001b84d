// Stand-in for Unity's Component, Behaviour and MonoBehaviour (headless): lookups, enabled, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject == null ? null : m_GameObject.m_Transform; }
		}

		internal override bool IsAlive
		{
			get { return !destroyed && m_GameObject != null && !m_GameObject.destroyed; }
		}

		internal override string GetName()
		{
			return m_GameObject == null ? objectName : m_GameObject.name;
		}

		internal override void SetName(string value)
		{
			if (m_GameObject != null)
				m_GameObject.name = value;
			else
				objectName = value;
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject == null ? null : m_GameObject.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		/// <summary>On this object or a child, depth first; active objects only, as in Unity.</summary>
		public T GetComponentInChildren<T>()
		{
			T[] found = FindInChildren<T>(false, true);
			return found.Length > 0 ? found[0] : default(T);
		}

		/// <summary>On this object and its children, depth first; active objects only, as in Unity.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			return FindInChildren<T>(false, false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return FindInChildren<T>(includeInactive, false);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null)
					return (T)(object)c;
			}
			return default(T);
		}

		private T[] FindInChildren<T>(bool includeInactive, bool firstOnly)
		{
			List<T> found = new List<T>();
			if (m_GameObject != null)
				Collect(m_GameObject, includeInactive, firstOnly, found);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, bool firstOnly, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
			{
				if (!c.destroyed && c is T)
				{
					found.Add((T)(object)c);
					if (firstOnly)
						return;
				}
			}
			foreach (Transform child in go.m_Transform.children)
			{
				Collect(child.gameObject, includeInactive, firstOnly, found);
				if (firstOnly && found.Count > 0)
					return;
			}
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				EngineHost.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Lifecycle bookkeeping of the stand-in (never copied by Instantiate).
		internal bool awoken;
		internal bool enabledActive;
		internal bool started;
		internal bool startQueued;
		internal bool pendingWake;
		internal Action updateCall;
		internal Action lateUpdateCall;

		/// <summary>
		/// Runs the routine at once up to its first yield, then resumes it each frame. Returns null
		/// (and logs, as Unity does) when the GameObject is inactive.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineHost.StopCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopAllCoroutines(this);
		}

		/// <summary>Calls the named parameterless method (private too) after `time` seconds of scaled time.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineHost.ScheduleInvoke(this, methodName, time);
		}
	}
}
