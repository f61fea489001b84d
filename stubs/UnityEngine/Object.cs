// Stand-in for Unity's Object and ScriptableObject (headless): destroyed objects equal null; Instantiate, Destroy, Find*.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Gives Unity's null rules to headless objects: a destroyed object, or a component whose
	/// GameObject is gone, equals null and converts to false, while cloning, destruction and
	/// lookups go through EngineHost.
	/// </summary>
	public class Object
	{
		private static int nextInstanceId = 1;

		internal bool destroyed;
		internal string objectName;
		internal readonly int instanceId = nextInstanceId++;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return objectName;
		}

		internal virtual void SetName(string value)
		{
			objectName = value;
		}

		/// <summary>True while the object has not been destroyed (Unity's native side still exists).</summary>
		internal virtual bool IsAlive
		{
			get { return !destroyed; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || !x.IsAlive;
			bool yNull = (object)y == null || !y.IsAlive;
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return exists != null;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return (name ?? "") + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			return EngineHost.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)EngineHost.Clone(original);
		}

		/// <summary>Destroys at the end of the current frame (or of the next frame when called between frames).</summary>
		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			EngineHost.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Unity applies this only to root objects and warns for a child; this stub marks any
			// GameObject, child or not, without warning.
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.FindObjects(type))
				return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>Returns an array of the requested element type, so `as Camera[]` works as in Unity.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>(EngineHost.FindObjects(type));
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result[i] = found[i];
			return result;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineHost.InitSerializedDefaults(so, 0);
			so.objectName = type.Name;
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}
}
