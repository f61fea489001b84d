// Stand-in only: the host's handle on the headless engine (Unity's player loop, scene loading and lifecycle messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the engine one fixed step at a time. Frame order: pending Start; physics step, trigger
	/// messages, WaitForFixedUpdate; Update, due Invoke/animation-event timers, coroutines;
	/// LateUpdate, WaitForEndOfFrame; queued Destroy; a scene load requested during the frame.
	/// </summary>
	public static partial class EngineHost
	{
		/// <summary>
		/// Every frame lasts exactly this many unscaled seconds, unlike the player, whose frame
		/// durations vary.
		/// </summary>
		public static float Step = 0.02f;
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static Action<string> Log = Console.WriteLine;

		private static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();

		// Live scene objects in creation order (assets are not listed).
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		private static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly HashSet<Object> pendingDestroySet = new HashSet<Object>(ReferenceComparer.Instance);

		// Non-null while a scene builder or an Instantiate runs: components wake when it ends.
		private static List<MonoBehaviour> deferList;
		internal static int prefabBuildDepth;

		private static bool inFrame;
		private static bool loadingScene;
		private static int pendingScene = -1;
		internal static int activeScene;
		private static bool quitRequested;

		private static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		private static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();

		// Time state, read by UnityEngine.Time.
		internal static double time;
		internal static double unscaledTime;
		internal static float deltaTime;
		internal static float unscaledDeltaTime;
		internal static float timeScale = 1f;
		internal static float fixedDeltaTime = 0.02f;
		internal static int frameCount;

		public static void RegisterScene(int buildIndex, Action build)
		{
			sceneBuilders[buildIndex] = build;
		}

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabBuilders[path] = build;
		}

		public static bool QuitRequested
		{
			get { return quitRequested; }
		}

		public static IEnumerable<GameObject> AllObjects
		{
			get
			{
				List<GameObject> live = new List<GameObject>();
				foreach (GameObject go in objects)
				{
					if (!go.destroyed)
						live.Add(go);
				}
				return live;
			}
		}

		public static void PressKey(KeyCode key)
		{
			keysNext.Add(key);
		}

		internal static bool GetKeyDown(KeyCode key)
		{
			return keysNow.Contains(key);
		}

		public static void RunFor(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Step - 1e-4);
			for (int i = 0; i < frames; i++)
				RunFrame();
		}

		public static void RunFrame()
		{
			if (inFrame)
				return;
			inFrame = true;
			try
			{
				frameCount++;
				deltaTime = Step * timeScale;
				unscaledDeltaTime = Step;
				time += deltaTime;
				unscaledTime += Step;
				HashSet<KeyCode> swap = keysNow;
				keysNow = keysNext;
				keysNext = swap;
				keysNext.Clear();

				RunPendingStarts();

				if (PhysicsStep())
					ResumeCoroutines(Phase.Fixed);

				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.started && mb.enabledActive && mb.IsAlive)
						CallEveryFrame(mb, ref mb.updateCall, "Update");
				}
				RunTimers();
				ResumeCoroutines(Phase.Update);

				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.started && mb.enabledActive && mb.IsAlive)
						CallEveryFrame(mb, ref mb.lateUpdateCall, "LateUpdate");
				}
				ResumeCoroutines(Phase.EndOfFrame);

				ProcessDestroys();
				keysNow.Clear();
			}
			finally
			{
				inFrame = false;
			}
			RunPendingSceneLoads();
		}

		/// <summary>OnApplicationQuit on every live (woken) behaviour. Application.Quit() also sets QuitRequested.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.IsAlive && mb.awoken)
					SendMessage(mb, "OnApplicationQuit");
			}
		}

		internal static void RequestQuit()
		{
			Quit();
			quitRequested = true;
		}

		/// <summary>
		/// Stand-in addition: sends OnApplicationFocus(focus) to the behaviours of active objects, as
		/// the player does when the app gains or loses focus.
		/// </summary>
		public static void SetFocus(bool focus)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.IsAlive && mb.awoken && mb.gameObject.activeInHierarchy)
					SendMessage(mb, "OnApplicationFocus", focus, typeof(bool));
			}
		}

		/// <summary>For tests: forgets every object (no callbacks), scene, prefab, asset, timer and coroutine; time restarts.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			colliders.Clear();
			bodies.Clear();
			triggerPairs.Clear();
			pendingStart.Clear();
			pendingDestroy.Clear();
			pendingDestroySet.Clear();
			coroutines.Clear();
			timers.Clear();
			sceneBuilders.Clear();
			prefabBuilders.Clear();
			Resources.ClearCache();
			deferList = null;
			prefabBuildDepth = 0;
			inFrame = false;
			loadingScene = false;
			pendingScene = -1;
			activeScene = 0;
			quitRequested = false;
			keysNext.Clear();
			keysNow.Clear();
			time = 0;
			unscaledTime = 0;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}

		// ---------------------------------------------------------------- scenes

		/// <summary>
		/// Runs builder code as Unity deserializes a scene: components added meanwhile wake (Awake, then
		/// OnEnable, per component in creation order, active objects only) when the builder returns.
		/// </summary>
		public static void BuildScene(Action build)
		{
			List<MonoBehaviour> outer = deferList;
			List<MonoBehaviour> mine = outer ?? new List<MonoBehaviour>();
			deferList = mine;
			try
			{
				build();
			}
			catch (Exception e)
			{
				LogException(e);
			}
			finally
			{
				deferList = outer;
			}
			if (outer == null)
				WakeDeferred(mine);
		}

		/// <summary>
		/// From inside a frame (or a scene load) the load happens when the frame ends, as in Unity;
		/// between frames it happens at once.
		/// </summary>
		internal static void RequestLoadScene(int buildIndex)
		{
			pendingScene = buildIndex;
			if (!inFrame && !loadingScene)
				RunPendingSceneLoads();
		}

		private static void RunPendingSceneLoads()
		{
			int guard = 0;
			while (pendingScene >= 0 && !loadingScene && guard++ < 100)
			{
				int index = pendingScene;
				pendingScene = -1;
				LoadSceneNow(index);
			}
		}

		private static void LoadSceneNow(int buildIndex)
		{
			loadingScene = true;
			try
			{
				ProcessDestroys();
				List<MonoBehaviour> survivors = new List<MonoBehaviour>();
				foreach (GameObject go in objects.ToArray())
				{
					if (go.destroyed)
						continue;
					if (SurvivesLoad(go))
					{
						foreach (Component c in go.components)
						{
							if (c is MonoBehaviour)
								survivors.Add((MonoBehaviour)c);
						}
					}
					else if (go.m_Transform.m_Parent == null)
					{
						DestroyNow(go);
					}
				}
				ProcessDestroys();
				activeScene = buildIndex;
				Action build;
				// By this point the old scene's objects are gone even when no builder is
				// registered. Unity's LoadScene with an unknown index logs an error and keeps the
				// current scene.
				if (sceneBuilders.TryGetValue(buildIndex, out build))
					BuildScene(build);
				else
					Log("Scene with build index " + buildIndex + " is not registered");
				foreach (MonoBehaviour mb in survivors)
				{
					if (mb.IsAlive && mb.awoken && mb.gameObject.activeInHierarchy)
						SendMessage(mb, "OnLevelWasLoaded", buildIndex, typeof(int));
				}
			}
			finally
			{
				loadingScene = false;
			}
		}

		private static bool SurvivesLoad(GameObject go)
		{
			for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
			{
				if (t.gameObject.dontDestroyOnLoad)
					return true;
			}
			return false;
		}

		// ---------------------------------------------------------------- objects and components

		internal static void RegisterGameObject(GameObject go)
		{
			go.isAsset = prefabBuildDepth > 0;
			if (!go.isAsset)
				objects.Add(go);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go == null)
				return null;
			if (type == typeof(Transform))
				return go.m_Transform;
			if (type == typeof(RectTransform) || typeof(UI.Graphic).IsAssignableFrom(type))
			{
				RectTransform rt = UseRectTransform(go);
				if (type == typeof(RectTransform))
					return rt;
			}
			Component c = NewComponent(type);
			AttachComponent(go, c);
			return c;
		}

		/// <summary>UI objects carry a RectTransform in place of the Transform, as in Unity.</summary>
		private static RectTransform UseRectTransform(GameObject go)
		{
			Transform old = go.m_Transform;
			RectTransform rt = old as RectTransform;
			if (rt != null)
				return rt;
			rt = new RectTransform();
			rt.m_GameObject = go;
			rt.m_LocalPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null)
				old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
			foreach (Transform child in old.children)
			{
				child.m_Parent = rt;
				rt.children.Add(child);
			}
			old.children.Clear();
			go.components[go.components.IndexOf(old)] = rt;
			go.m_Transform = rt;
			old.destroyed = true;
			return rt;
		}

		internal static void AttachComponent(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.components.Add(c);
			if (go.isAsset)
				return;
			if (c is Collider2D)
				colliders.Add((Collider2D)c);
			if (c is Rigidbody2D)
				bodies.Add((Rigidbody2D)c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
				return;
			behaviours.Add(mb);
			if (deferList != null)
			{
				mb.pendingWake = true;
				deferList.Add(mb);
			}
			else
			{
				WakeBehaviour(mb);
			}
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			List<Object> found = new List<Object>();
			bool wantsGameObject = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				if (wantsGameObject)
					found.Add(go);
				foreach (Component c in go.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
						found.Add(c);
				}
			}
			return found;
		}

		// ---------------------------------------------------------------- lifecycle

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.m_ActiveSelf == value)
				return;
			bool wasActive = go.activeInHierarchy;
			go.m_ActiveSelf = value;
			ActiveInHierarchyChanged(go, wasActive);
		}

		internal static void ActiveInHierarchyChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset || go.destroyed)
				return;
			bool nowActive = go.activeInHierarchy;
			if (!wasActive && nowActive)
				WakeTree(go, true);
			else if (wasActive && !nowActive)
				DisableTree(go, true);
		}

		private static void WakeTree(GameObject go, bool root)
		{
			if (!root && !go.m_ActiveSelf)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					WakeBehaviour(mb);
			}
			if (!go.activeInHierarchy)
				return;
			foreach (Transform child in go.m_Transform.children.ToArray())
				WakeTree(child.gameObject, false);
		}

		/// <summary>OnDisable for the enabled behaviours of a subtree that leaves the active hierarchy; its coroutines stop.</summary>
		private static void DisableTree(GameObject go, bool root)
		{
			if (!root && !go.m_ActiveSelf)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (mb.enabledActive)
				{
					mb.enabledActive = false;
					SendMessage(mb, "OnDisable");
				}
				StopAllCoroutines(mb);
			}
			foreach (Transform child in go.m_Transform.children.ToArray())
				DisableTree(child.gameObject, false);
		}

		private static void WakeBehaviour(MonoBehaviour mb)
		{
			if (mb.pendingWake || !mb.IsAlive || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy)
				return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				SendMessage(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.enabledActive && mb.IsAlive && mb.gameObject.activeInHierarchy)
			{
				mb.enabledActive = true;
				SendMessage(mb, "OnEnable");
				QueueStart(mb);
			}
		}

		private static void WakeDeferred(List<MonoBehaviour> list)
		{
			foreach (MonoBehaviour mb in list)
				mb.pendingWake = false;
			foreach (MonoBehaviour mb in list)
				WakeBehaviour(mb);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.IsAlive || mb.pendingWake || !mb.awoken || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy)
				return;
			if (mb.m_Enabled && !mb.enabledActive)
			{
				mb.enabledActive = true;
				SendMessage(mb, "OnEnable");
				QueueStart(mb);
			}
			else if (!mb.m_Enabled && mb.enabledActive)
			{
				mb.enabledActive = false;
				SendMessage(mb, "OnDisable");
			}
		}

		private static void QueueStart(MonoBehaviour mb)
		{
			if (mb.started || mb.startQueued)
				return;
			mb.startQueued = true;
			pendingStart.Add(mb);
		}

		private static void RunPendingStarts()
		{
			int guard = 0;
			while (pendingStart.Count > 0 && guard++ < 100)
			{
				MonoBehaviour[] list = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour mb in list)
				{
					mb.startQueued = false;
					if (mb.started || !mb.enabledActive || !mb.IsAlive)
						continue;
					mb.started = true;
					IEnumerator routine = SendMessage(mb, "Start") as IEnumerator;
					if (routine != null)
						StartCoroutine(mb, routine);
				}
			}
		}

		// ---------------------------------------------------------------- destroy

		internal static void QueueDestroy(Object obj)
		{
			if (pendingDestroySet.Add(obj))
				pendingDestroy.Add(obj);
		}

		private static void ProcessDestroys()
		{
			int guard = 0;
			while (pendingDestroy.Count > 0 && guard++ < 100)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				pendingDestroySet.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(mb => !mb.IsAlive);
			colliders.RemoveAll(c => !c.IsAlive);
			bodies.RemoveAll(b => !b.IsAlive);
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (!go.isAsset && go.activeInHierarchy)
					DisableTree(go, true);
				if (!go.isAsset)
					SendDestroyTree(go);
				if (go.m_Transform.m_Parent != null)
					go.m_Transform.m_Parent.children.Remove(go.m_Transform);
				MarkDestroyed(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					Log("Destroying the transform component is not allowed (" + c.name + ")");
					return;
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.gameObject != null && !mb.gameObject.isAsset)
				{
					if (mb.enabledActive)
					{
						mb.enabledActive = false;
						SendMessage(mb, "OnDisable");
					}
					if (mb.awoken)
						SendMessage(mb, "OnDestroy");
					StopAllCoroutines(mb);
				}
				if (c.m_GameObject != null)
					c.m_GameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			obj.destroyed = true;
		}

		private static void SendDestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && mb.awoken)
					SendMessage(mb, "OnDestroy");
			}
			foreach (Transform child in go.m_Transform.children.ToArray())
				SendDestroyTree(child.gameObject);
		}

		internal static void ForgetSilently(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
				MarkDestroyed(go);
			else
				obj.destroyed = true;
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					StopAllCoroutines(mb);
				c.destroyed = true;
			}
			foreach (Transform child in go.m_Transform.children.ToArray())
				MarkDestroyed(child.gameObject);
		}

		// ---------------------------------------------------------------- messages by name

		private static readonly Dictionary<(Type, string, Type), MethodInfo> methodCache = new Dictionary<(Type, string, Type), MethodInfo>();

		/// <summary>
		/// The most-derived method of that name (any visibility) taking either one argument of
		/// argType or none; null when the class has none.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, Type argType)
		{
			(Type, string, Type) key = (type, name, argType);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found))
				return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo none = null;
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
					{
						found = m;
						break;
					}
					if (ps.Length == 0)
						none = m;
				}
				if (found == null)
					found = none;
				if (found != null)
					break;
			}
			methodCache[key] = found;
			return found;
		}

		private static readonly Action NoMethod = delegate { };

		/// <summary>Update and LateUpdate, through a delegate bound once per behaviour.</summary>
		private static void CallEveryFrame(MonoBehaviour mb, ref Action call, string name)
		{
			if (call == null)
			{
				MethodInfo m = FindMethod(mb.GetType(), name, null);
				if (m == null)
					call = NoMethod;
				else if (m.ReturnType == typeof(void) && m.GetParameters().Length == 0)
					call = (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
				else
					call = () => CallMethod(m, mb, m.GetParameters().Length == 0 ? null : new object[] { null });
			}
			if (call == NoMethod)
				return;
			try
			{
				call();
			}
			catch (Exception e)
			{
				LogException(e);
			}
		}

		internal static object SendMessage(Component target, string name)
		{
			return SendMessage(target, name, null, null);
		}

		/// <summary>Calls a message method if the target's class has it; an exception is logged and swallowed.</summary>
		internal static object SendMessage(Component target, string name, object arg, Type argType)
		{
			MethodInfo m = FindMethod(target.GetType(), name, argType);
			if (m == null)
				return null;
			return CallMethod(m, target, m.GetParameters().Length == 1 ? new object[] { arg } : null);
		}

		internal static object CallMethod(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return null;
		}

		/// <summary>Logs an exception as Unity's console does: its message and the first line of its stack.</summary>
		internal static void LogException(Exception e)
		{
			TargetInvocationException tie = e as TargetInvocationException;
			if (tie != null && tie.InnerException != null)
				e = tie.InnerException;
			string message = e.GetType().Name + ": " + e.Message;
			string stack = e.StackTrace;
			if (!string.IsNullOrEmpty(stack))
			{
				// Only the first stack line is kept, while Unity's console records the exception's
				// whole stack trace.
				string first = stack.Split('\n')[0].Trim();
				message += Environment.NewLine + "  " + first;
			}
			Log(message);
		}

		private sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();

			public bool Equals(Object x, Object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(Object obj)
			{
				return obj.instanceId;
			}
		}
	}
}
