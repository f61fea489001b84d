// Stand-in for Unity's Instantiate (headless): deep-clones a GameObject hierarchy by reflection, remapping references inside the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>
		/// Copies as Unity serializes: for script classes, public and [SerializeField] fields; for the
		/// engine's own components, their state. References to objects or components inside the
		/// original hierarchy point to their copies; others are kept; [Serializable] objects, lists,
		/// arrays and UnityEvent listeners are copied (a listener bound to a component inside is
		/// rebound to its copy). The clone wakes (Awake, OnEnable) once complete; Start next frame.
		/// </summary>
		internal static Object Clone(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (go == null)
				go = comp.gameObject;

			List<MonoBehaviour> outer = deferList;
			List<MonoBehaviour> mine = outer ?? new List<MonoBehaviour>();
			deferList = mine;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			try
			{
				List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
				root = CloneStructure(go, null, map, pairs);
				foreach (KeyValuePair<Component, Component> p in pairs)
					CopyFields(p.Key, p.Value, map);
				root.name = go.name + "(Clone)";
				root.m_Transform.m_LocalPosition = go.m_Transform.position;
				root.m_Transform.m_LocalRotation = go.m_Transform.rotation;
			}
			finally
			{
				deferList = outer;
			}
			if (outer == null)
				WakeDeferred(mine);
			return comp != null ? (Object)map[comp] : root;
		}

		private static GameObject CloneStructure(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.layer = src.layer;
			dst.tag = src.tag;
			if (src.m_Transform is RectTransform)
				UseRectTransform(dst);
			Transform st = src.m_Transform, dt = dst.m_Transform;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			if (parent != null)
			{
				dt.m_Parent = parent;
				parent.children.Add(dt);
			}
			map[src] = dst;
			map[st] = dt;
			if (st is RectTransform)
				pairs.Add(new KeyValuePair<Component, Component>(st, dt));
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = NewComponent(c.GetType());
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
				AttachComponent(dst, copy);
			}
			foreach (Transform child in st.children.ToArray())
				CloneStructure(child.gameObject, dt, map, pairs);
			return dst;
		}

		private static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				if (t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform))
					continue;
				if (t == typeof(Behaviour))
				{
					((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
					continue;
				}
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral)
						continue;
					if (!engine && (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))))
						continue;
					object value;
					if (CopyValue(f.GetValue(src), map, 0, out value))
						f.SetValue(dst, value);
				}
			}
		}

		/// <summary>False when Unity would not serialize the value (the copy keeps its constructor's value).</summary>
		private static bool CopyValue(object v, Dictionary<object, object> map, int depth, out object result)
		{
			result = v;
			if (v == null)
				return false;
			Type type = v.GetType();
			if (v is Object)
			{
				object mapped;
				if (map.TryGetValue(v, out mapped))
					result = mapped;
				return true;
			}
			if (v is string || type.IsPrimitive || type.IsEnum || type.IsValueType)
				return true;
			if (depth > 10)
				return false;
			object copied;
			if (map.TryGetValue(v, out copied))
			{
				result = copied;
				return true;
			}
			// Plain delegates are copied, including the listener lists inside UnityEvents, and a
			// target that lies inside the cloned hierarchy is rebound to its copy. Unity's
			// Instantiate does not carry over listeners added with AddListener, because it copies
			// only serialized data, and those runtime listeners are not serialized.
			Delegate d = v as Delegate;
			if (d != null)
			{
				Delegate combined = null;
				foreach (Delegate one in d.GetInvocationList())
				{
					object target;
					Delegate copy = one;
					if (one.Target != null && map.TryGetValue(one.Target, out target))
						copy = Delegate.CreateDelegate(one.GetType(), target, one.Method);
					combined = Delegate.Combine(combined, copy);
				}
				result = combined;
				return true;
			}
			Array array = v as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object item;
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1, out item) ? item : null, i);
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object element in (IList)v)
				{
					object item;
					list.Add(CopyValue(element, map, depth + 1, out item) ? item : null);
				}
				result = list;
				return true;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false))
				return false;
			object instance = RuntimeHelpers.GetUninitializedObject(type);
			map[v] = instance;
			// Every instance field of a [Serializable] object is copied here, private fields
			// without [SerializeField] and [NonSerialized] ones included. Unity's Instantiate
			// copies only the fields it serializes.
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value;
					f.SetValue(instance, CopyValue(f.GetValue(v), map, depth + 1, out value) ? value : (f.FieldType.IsValueType ? f.GetValue(v) : null));
				}
			}
			result = instance;
			return true;
		}
	
		/// <summary>
		/// A new component as Unity creates one: serialized fields left null by the class get Unity's
		/// defaults (strings "", empty lists and arrays, new [Serializable] objects such as UnityEvents).
		/// </summary>
		internal static Component NewComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			InitSerializedDefaults(c, 0);
			return c;
		}

		internal static void InitSerializedDefaults(object obj, int depth)
		{
			if (depth > 7)
				return;
			foreach (FieldInfo f in JsonUtility.SerializedFields(obj.GetType(), true))
			{
				Type t = f.FieldType;
				if (typeof(Object).IsAssignableFrom(t))
					continue;
				object value = f.GetValue(obj);
				if (value == null)
				{
					if (t == typeof(string))
						value = "";
					else if (t.IsArray)
						value = Array.CreateInstance(t.GetElementType(), 0);
					else if (!t.IsValueType && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
						value = Activator.CreateInstance(t, true);
					else
						continue;
					f.SetValue(obj, value);
				}
				if (!t.IsValueType && t != typeof(string) && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
					InitSerializedDefaults(value, depth + 1);
			}
		}
	}
}
