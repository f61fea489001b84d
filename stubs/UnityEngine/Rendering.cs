// Stand-in for Unity's rendering, audio, particles and animation components (headless): they keep their state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public string sortingLayerName { get; set; }

		public int sortingOrder { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		internal Color m_Color = Color.white;

		public Sprite sprite { get; set; }

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		internal float m_Alpha = 1f;
		internal bool m_Interactable = true;
		internal bool m_BlocksRaycasts = true;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public bool blocksRaycasts
		{
			get { return m_BlocksRaycasts; }
			set { m_BlocksRaycasts = value; }
		}
	}

	/// <summary>Plays nothing; isPlaying stays true after Play() for a one-shot effect's second of game time, or until Stop().</summary>
	public sealed class ParticleSystem : Component
	{
		[NonSerialized] internal bool m_Playing;
		[NonSerialized] private float m_EndTime;

		public bool isPlaying
		{
			get { return m_Playing && Time.time < m_EndTime; }
		}

		public void Play()
		{
			m_Playing = true;
			m_EndTime = Time.time + 1f;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}

	/// <summary>Plays nothing; isPlaying stays true after Play() until Stop().</summary>
	public sealed class AudioSource : Behaviour
	{
		internal float m_Volume = 1f;
		[NonSerialized] internal bool m_Playing;

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = value; }
		}

		public bool isPlaying
		{
			get { return m_Playing; }
		}

		public void Play()
		{
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	/// <summary>
	/// Keeps the parameters it is given. Stand-in addition: AddEvent attaches to a trigger a method
	/// called by name after a delay, as an animation clip's event would.
	/// </summary>
	public sealed class Animator : Behaviour
	{
		private static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

		[Serializable]
		internal sealed class AnimEvent
		{
			internal string trigger;
			internal float delay;
			internal string method;
		}

		internal List<AnimEvent> events = new List<AnimEvent>();
		[NonSerialized] internal List<string> triggerHistory = new List<string>();
		[NonSerialized] internal Dictionary<int, bool> bools = new Dictionary<int, bool>();
		[NonSerialized] internal Dictionary<int, float> floats = new Dictionary<int, float>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char ch in name)
			{
				h ^= ch;
				h *= 16777619;
			}
			int hash = (int)h;
			lock (hashNames)
				hashNames[hash] = name;
			return hash;
		}

		private static string NameOf(int id)
		{
			string name;
			lock (hashNames)
			{
				if (hashNames.TryGetValue(id, out name))
					return name;
			}
			return "#" + id;
		}

		/// <summary>History of the triggers set (for tests and debugging).</summary>
		public IList<string> Triggers
		{
			get { return triggerHistory; }
		}

		/// <summary>
		/// After SetTrigger(trigger), `method` is called by name (private too) on every MonoBehaviour of
		/// this GameObject that has it, `delay` seconds of scaled time later, if the animator is still
		/// enabled on an active object.
		/// </summary>
		public void AddEvent(string trigger, float delay, string method)
		{
			events.Add(new AnimEvent { trigger = trigger, delay = delay, method = method });
		}

		public void SetTrigger(string name)
		{
			triggerHistory.Add(name);
			if (!m_Enabled || !IsAlive || !gameObject.activeInHierarchy)
				return;
			foreach (AnimEvent e in events.ToArray())
			{
				if (e.trigger == name)
				{
					string method = e.method;
					EngineHost.ScheduleAction(e.delay, () => FireEvent(method));
				}
			}
		}

		public void SetTrigger(int id)
		{
			SetTrigger(NameOf(id));
		}

		public void ResetTrigger(string name)
		{
		}

		public void ResetTrigger(int id)
		{
		}

		public void SetBool(string name, bool value)
		{
			SetBool(StringToHash(name), value);
		}

		public void SetBool(int id, bool value)
		{
			bools[id] = value;
		}

		public void SetFloat(string name, float value)
		{
			SetFloat(StringToHash(name), value);
		}

		public void SetFloat(int id, float value)
		{
			floats[id] = value;
		}

		private void FireEvent(string method)
		{
			if (!m_Enabled || !IsAlive || !gameObject.activeInHierarchy)
				return;
			foreach (Component c in gameObject.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || !mb.IsAlive)
					continue;
				System.Reflection.MethodInfo m = EngineHost.FindMethod(mb.GetType(), method, null);
				if (m != null && m.GetParameters().Length == 0)
					EngineHost.CallMethod(m, mb, null);
			}
		}
	}

	public sealed class Camera : Behaviour
	{
		internal float m_OrthographicSize = 5f;

		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		public int eventMask { get; set; }

		/// <summary>The first enabled camera of an active object tagged "MainCamera", else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in EngineHost.FindObjects(typeof(Camera)))
				{
					Camera cam = (Camera)o;
					if (!cam.m_Enabled)
						continue;
					if (cam.gameObject.tag == "MainCamera")
						return cam;
					if (first == null)
						first = cam;
				}
				return first;
			}
		}
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width
		{
			get { return m_Width; }
		}

		public int height
		{
			get { return m_Height; }
		}
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	/// <summary>Holds a size only; pixels are never read or drawn headless.</summary>
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public sealed class Sprite : Object
	{
		private Sprite()
		{
		}

		internal Texture2D texture { get; private set; }

		internal Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.objectName = texture == null ? "" : texture.name;
			return s;
		}
	}

	public sealed class TextAsset : Object
	{
		internal TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}
}
